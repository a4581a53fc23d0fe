/*
 * Runs the credits screen. On Start it unlocks the cursor and hides the continue prompt, then a
 * coroutine waits waitTime seconds before showing the prompt with a pulsing fade. Continue loads
 * the configured scene through the injected loading service.
 */
using System.Collections;
using Cysharp.Threading.Tasks;
using Normerix.Core;
using DG.Tweening;
using Eflatun.SceneReference;
using Reflex.Attributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CreditsSceneController : MonoBehaviour
{
    [SerializeField] private SceneReference sceneToLoad;
    [SerializeField] private float waitTime = 3f;
    [SerializeField] private TMP_Text continueButton;

    [Inject] private readonly LoadingService _loadingService;

    void Start()
    {
        Cursor.lockState = CursorLockMode.None;
        continueButton.gameObject.SetActive(false);

        StartCoroutine(WaitAndShowContinue());
    }

    private IEnumerator WaitAndShowContinue()
    {
        yield return new WaitForSeconds(waitTime);
        continueButton.gameObject.SetActive(true);
        // The alpha goes from 0 to 0.5 over one second and back, looping forever; SetLink kills
        // the tween when this object is destroyed.
        continueButton.DOFade(0.5f, 1f).From(0f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine).SetLink(gameObject);
    }

    public void Continue()
    {
        // Forget discards the returned UniTask, so this call returns at once and does not wait for
        // loading to finish.
        _loadingService.LoadSceneAsync(sceneToLoad).Forget();
    }
}
