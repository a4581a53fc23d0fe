/*
 * Slides a panel in and out from one screen edge by tweening its anchored position between 0 and
 * an offscreen offset equal to its width or height. The panel's active flag is the open state: it
 * turns on before the open tween, and turns off only after the close tween or an immediate close.
 * The canvas group becomes interactable once an open finishes. onOpened fires when opening starts,
 * afterOpened when it ends, beforeClosed when an animated close starts, and onClosed when a close
 * ends.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace Normerix.Analyser.UI
{
    public class SidePanel : MonoBehaviour
    {
        #region FIELDS
        
        [Header("Components")]
        [SerializeField] private RectTransform panel;
        [SerializeField] private CanvasGroup canvasGroup;
        
        [Header("Settings")]
        [SerializeField] private PanelDirection direction = PanelDirection.Right;
        [SerializeField] private PanelState initialState = PanelState.Closed;
        [SerializeField] private float animDuration = 0.3f;

        [Header("Events")]
        [SerializeField]
        public UnityEvent onOpened;
        
        [SerializeField] 
        private UnityEvent afterOpened;
        [SerializeField] 
        private UnityEvent beforeClosed;
        
        [SerializeField]
        public UnityEvent onClosed;
        
        #endregion
        
        #region PROPERTIES
        
        public bool IsOpen {
            get => panel.gameObject.activeSelf;
        }
        
        #endregion
        
        #region UNITY

        private void Start()
        {
            panel.gameObject.SetActive(initialState == PanelState.Open);
            canvasGroup.interactable = initialState == PanelState.Open;

            // A closed panel starts offscreen. With width 400 and Right the anchored position is
            // (400, 0), and Left gives (-400, 0); Top and the default case use the height on Y
            // instead.
            if (initialState == PanelState.Closed)
            {
                panel.anchoredPosition = direction switch
                {
                    PanelDirection.Left => new Vector2(-panel.rect.width, 0f),
                    PanelDirection.Right => new Vector2(panel.rect.width, 0f),
                    PanelDirection.Top => new Vector2(0f, panel.rect.height),
                    _ => new Vector2(0f, -panel.rect.height)
                };
            }
        }
        
        #endregion

        #region PUBLIC
        
        public void Open()
        {
            // The panel stays active until a close tween completes, so Open called during a close
            // animation returns here and the close still finishes.
            if (IsOpen) return;
                
            PlayOpenAnimation();
            onOpened?.Invoke();
        }

        public void Close()
        {
            if (!IsOpen) return;
                
            PlayCloseAnimation();
        }
        
        public void CloseImmediately()
        {
            if (!IsOpen) return;
                
            // Kills any running tween on the panel so that its pending completion callback cannot
            // run after this snap.
            panel.DOKill();
                
            canvasGroup.interactable = false;
            panel.anchoredPosition = direction switch
            {
                PanelDirection.Left => new Vector2(-panel.rect.width, 0f),
                PanelDirection.Right => new Vector2(panel.rect.width, 0f),
                PanelDirection.Top => new Vector2(0f, panel.rect.height),
                _ => new Vector2(0f, -panel.rect.height)
            };
                
            onClosed?.Invoke();
            panel.gameObject.SetActive(false);
        }

        #endregion
        
        #region ANIMATIONS

        private void PlayOpenAnimation()
        {
            panel.DOKill();
            
            panel.gameObject.SetActive(true);
            RunOpenAnimation().OnComplete(OnOpenAnimComplete);
        }

        private void PlayCloseAnimation()
        {
            beforeClosed?.Invoke();

            // Killing a running open tween keeps its completion from re-enabling interaction after
            // the close has started.
            panel.DOKill();
            
            canvasGroup.interactable = false;
            RunCloseAnimation().OnComplete(OnCloseAnimComplete);
        }

        public void PlayReopenAnimation()
        {
            if (!IsOpen) return;
            
            panel.DOKill();

            // With animDuration 0.3, the close tween runs from 0 to 0.3 s and the open tween from
            // 0.15 to 0.3 s, then OnOpenAnimComplete runs; the panel stays active throughout.
            DOTween.Sequence()
                .Append(RunCloseAnimation(animDuration))
                .Insert(animDuration / 2f, RunOpenAnimation(animDuration / 2f))
                .AppendCallback(OnOpenAnimComplete);
        }
        
        private Tweener RunOpenAnimation(float duration = -1f)
        {
            // Non-positive durations, including the default of -1, fall back to animDuration.
            duration = duration > 0f ? duration : animDuration;
            
            // Left and Right move only on X and every other direction only on Y, in each case back
            // to 0.
            return direction switch
            {
                PanelDirection.Left or PanelDirection.Right => 
                    panel.DOAnchorPosX(0, duration),
                _ => panel.DOAnchorPosY(0, duration)
            };
        }
        
        private Tweener RunCloseAnimation(float duration = -1f)
        {
            duration = duration > 0f ? duration : animDuration;
            
            var tween = direction switch
            {
                PanelDirection.Left => panel.DOAnchorPosX(-panel.rect.width, duration),
                PanelDirection.Right => panel.DOAnchorPosX(panel.rect.width, duration),
                PanelDirection.Top => panel.DOAnchorPosY(panel.rect.height, duration),
                _ => panel.DOAnchorPosY(-panel.rect.height, duration)
            };
            
            // Only the close tween sets InCubic; the open tween keeps DOTween's default ease.
            tween.SetEase(Ease.InCubic);
            
            return tween;
        }
        
        #endregion

        #region CALLBACKS

        private void OnOpenAnimComplete()
        {
            canvasGroup.interactable = true;
            afterOpened?.Invoke();
        }

        public void OnCloseAnimComplete()
        {
            onClosed?.Invoke();
            panel.gameObject.SetActive(false);
        }

        #endregion
    }
}
