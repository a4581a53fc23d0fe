/*
 * Shows a saving indicator while a save capture runs. It is hidden at Awake. On capture start it
 * activates and fades in over 0.2 s; on completion it waits 0.5 s, fades out over 0.2 s, then
 * deactivates. The tweens use unscaled time and are linked to the canvas object.
 */
using DG.Tweening;
using UnityEngine;

namespace Normerix.SaveSystem
{
    public class SavingUI : MonoBehaviour
    {
        [SerializeField]
        private CanvasGroup canvasGroup;

        [Reflex.Attributes.Inject] private readonly NormerixSave _normerixSave;

        private void Awake()
        {
            _normerixSave.CaptureStarted += OnCaptureStarted;
            _normerixSave.CaptureCompleted += OnCaptureCompleted;
            gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            _normerixSave.CaptureStarted -= OnCaptureStarted;
            _normerixSave.CaptureCompleted -= OnCaptureCompleted;
        }

        private void OnCaptureStarted()
        {
            gameObject.SetActive(true);
            // Kills a pending fade-out, so it can't hide the indicator after a new capture starts.
            canvasGroup.DOKill();
            // Unscaled update lets the fade run even when the time scale is zero.
            canvasGroup.DOFade(1, 0.2f).SetLink(canvasGroup.gameObject).SetUpdate(true);
        }

        private void OnCaptureCompleted()
        {
            canvasGroup.DOFade(0f, 0.2f)
                .SetDelay(0.5f)
                .SetLink(canvasGroup.gameObject)
                .SetUpdate(true)
                .OnComplete(() => gameObject.SetActive(false));
        }
    }
}
