/*
 * Abstract base for a highlight overlay: it exposes an Unmask and an externally assigned Canvas,
 * and Show and Hide toggle the GameObject, whose enabling pulses the optional fill graphic.
 */
using Coffee.UIExtensions;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace HighlightSystem
{
    [DisallowMultipleComponent, RequireComponent(typeof(RectTransform))]
    public abstract class ASelection : MonoBehaviour
    {
        [SerializeField] protected Unmask unmaskComponent;
        [SerializeField] private Graphic fillImage;
        
        private RectTransform _rectTransform;

        public Unmask Unmask => unmaskComponent;

        public RectTransform RectTransform 
        {
            get
            {
                if (!_rectTransform) _rectTransform = GetComponent<RectTransform>();
                return _rectTransform;
            }
        }

        /// <summary>
        /// Stays null until SetCanvas is called.
        /// </summary>
        public Canvas Canvas { get; private set; }

        public void SetCanvas(Canvas canvas)
        {
            Canvas = canvas;
        }
        
        private void OnEnable()
        {
            // Eight yoyo loops fade alpha from 0 to 0.6 and back four times, ending at 0; SetLink
            // kills the tween when this object is destroyed.
            if (fillImage) fillImage.DOFade(0.6f, 0.4f).From(0).SetLoops(8, LoopType.Yoyo).SetLink(gameObject);
        }
        
        public virtual void Show()
        {
            gameObject.SetActive(true);
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
