/*
 * Fades a CanvasGroup up to a partial alpha and back down to zero for the inspection overlay, with
 * timings taken from a serialized config.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace InspectionSystem
{
    public class InspectableView : MonoBehaviour
    {
        [SerializeField]
        private CanvasGroup canvasGroup;
    
        [SerializeField]
        private InspectableViewConfig config;

        private Tween _current;

        public void Show()
        {
            // Killing the previous tween first keeps a Show and a Hide from running together and
            // fighting over alpha.
            _current?.Kill();
            _current = canvasGroup.DOFade(config.fadeAmount, config.fadeTime);
        }

        public void Hide()
        {
            _current?.Kill();
            _current = canvasGroup.DOFade(0, config.fadeTime);
        }

        public void UpdateData(IInspectableData data = null)
        {
        
        }
    }

    [Serializable]
    public class InspectableViewConfig
    {
        public float fadeTime = 1;
        public float fadeAmount = .6f;
    }
}
