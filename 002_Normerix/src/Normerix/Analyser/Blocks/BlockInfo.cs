/*
 * Per-block descriptor component that holds a block's id, title, colours, status indicator and
 * options button, and pushes the title and background colour onto its UI elements. Values are
 * applied at Start, and also in the editor whenever the inspector changes them through OnValidate.
 * SetTitle is the runtime path for renaming, because it updates the text field as well as the
 * property.
 */
using Normerix.Analyser.Workflow;
using UnityEngine;
using UnityEngine.UI;
using TMPro;


namespace Normerix.Analyser.Blocks
{
    public class BlockInfo : MonoBehaviour
    {
        /// <summary>
        /// Used as the dictionary key in AnalyserBlocksList, so it must be unique per block prefab.
        /// </summary>
        [field: SerializeField] public string UniqueId { get; private set; }
        [field: SerializeField] public string Title { get; private set; }
        /// <summary>
        /// Has a public setter, but the background graphic is only recoloured by ApplyValues, so a
        /// runtime change shows only after Start or OnValidate runs.
        /// </summary>
        [field: SerializeField] public Color BackgroundColor { get; set; }
        [field: SerializeField] public Sprite IconSprite { get; private set; }

        [field: Space]
        [field: SerializeField] public AExecutionStatusSetter ExecutionStatusSetter { get; private set; }

        [field: Space]
        [field: SerializeField] public Button OptionsButton { get; private set; }

        [SerializeField] private TMP_Text titleField;
        [Space]
        [SerializeField] private Graphic background;
        [Space]
        [SerializeField] private Image iconImage;

        private void Start()
        {
            ApplyValues();
        }

        /// <summary>
        /// Runs in the editor on inspector edits, giving a live preview of the title and colour
        /// without entering play mode.
        /// </summary>
        private void OnValidate()
        {
            ApplyValues();
        }
        
        public void SetTitle(string newTitle)
        {
            Title = newTitle;
            
            if (titleField != null)
            {
                titleField.text = Title;
            }
        }

        /// <summary>
        /// Each UI reference is optional; missing ones are skipped rather than failing.
        /// </summary>
        private void ApplyValues()
        {
            if (titleField != null)
            {
                titleField.text = Title;
            }

            if (background != null)
            {
                background.color = BackgroundColor;
            }
        }
    }
}
