/*
 * Tooltip that prefixes its header with a configured string and animates in and out through a
 * canvas group. Hiding ends by deactivating and destroying the tooltip object, so each instance is
 * shown only once.
 */
using DG.Tweening;
using Zenretra.Tiper;
using UnityEngine;

namespace Normerix.Analyser.UI
{
    public sealed class HubTabTooltip : TooltipBase
    {
        [SerializeField] private string contentPrefix;
        [SerializeField] private float fadeInDuration = 0.2f;
        [SerializeField] private float fadeOutDuration = 0.1f;
        [SerializeField] private CanvasGroup canvasGroup;

        private Sequence _fadeTween;
        
        public override void Show(Vector2 screenPosition, string header, string content)
        {
            base.Show(screenPosition, contentPrefix + header, content);
            
            // The fade from 0 to 1 and the scale from 0.5 to 1 run together over fadeInDuration;
            // SetLink ties the sequence to this object so it dies with it.
            _fadeTween = DOTween.Sequence()
                .Append(canvasGroup.DOFade(1, fadeInDuration).From(0))
                .Insert(0, canvasGroup.transform.DOScale(Vector3.one, fadeInDuration).From(Vector3.one * 0.5f))
                .SetLink(gameObject);
        }

        public override void Hide()
        {
            // Stopping an unfinished show first keeps it from fighting the fade-out over the same
            // alpha and scale.
            if (_fadeTween != null && _fadeTween.IsActive())
            {
                _fadeTween.Kill();
                _fadeTween = null;
            }
            
            DOTween.Sequence()
                .Append(canvasGroup.DOFade(0, fadeOutDuration).From(1))
                .Insert(0, canvasGroup.transform.DOScale(Vector3.one * 0.25f, fadeOutDuration))
                .AppendCallback(() =>
                {
                    gameObject.SetActive(false);
                    Destroy(gameObject);
                });
        }
    }
}
