/*
 * Shows or hides a block's selection outline by listening to the sibling AnalyserBlock's selection
 * events. It subscribes while enabled and unsubscribes when disabled, so handlers are not added
 * twice across enable cycles.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Normerix.Analyser.Blocks
{
    public class BlockVisuals : MonoBehaviour
    {
        [SerializeField] private Image outlineImage;
        
        private AnalyserBlock _block;
        
        
        private void Awake()
        {
            // Cached once in Awake, because OnEnable and OnDisable use it to (un)subscribe.
            _block = GetComponent<AnalyserBlock>();

            if (_block == null)
            {
                Debug.LogError("BlockVisuals requires a AnalyserBlock component.");
                return;
            }
        }

        
        /// <summary>
        /// Pairs with OnDisable: each enable adds the handlers exactly once, and each disable
        /// removes them.
        /// </summary>
        private void OnEnable()
        {
            _block.OnSelected += OnBlockSelected;
            _block.OnDeselected += OnBlockDeselected;
        }

        
        private void OnDisable()
        {
            _block.OnSelected -= OnBlockSelected;
            _block.OnDeselected -= OnBlockDeselected;
        }
        
        
        /// <summary>
        /// The outline is toggled by activating its GameObject, not by changing its colour or
        /// alpha.
        /// </summary>
        private void OnBlockSelected()
        {
            outlineImage.gameObject.SetActive(true);
        }

        
        private void OnBlockDeselected()
        {
            outlineImage.gameObject.SetActive(false);
        }
    }
}
