/*
 * Shows one pipeline row with its title and date text, striped on even indices, and exposes its
 * edit button so the owning page can attach the click handler.
 */
using Normerix.Analyser.Pipelines;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Normerix.Analyser.UI
{
    public class PipelineItem : MonoBehaviour
    {
        [SerializeField] private TMP_Text titleField;
        [SerializeField] private TMP_Text dateField;
        [SerializeField] private Image rowHighlight;
        [SerializeField] private GameObject hoverHighlight;
        [SerializeField] private Button editButton;
        
        public Button EditButton => editButton;
        
        /// <summary>
        /// Clears the hover state whenever the row is disabled, so a row hidden while hovered does
        /// not come back lit.
        /// </summary>
        private void OnDisable()
        {
            hoverHighlight.SetActive(false);
        }
        
        public void SetPipeline(int index, Pipeline pipeline)
        {
            titleField.SetText(pipeline.Config.Title, true);
            dateField.SetText(pipeline.Config.DateText.Value, true);
            
            rowHighlight.enabled = index % 2 == 0;
            
            hoverHighlight.gameObject.SetActive(false);
        }
    }
}
