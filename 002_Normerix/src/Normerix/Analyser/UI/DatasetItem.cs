/*
 * Fills one dataset row with the config title, a fixed type label chosen by the dataset's runtime
 * class, and the proposed model's title.
 */
using Normerix.Analyser.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Normerix.Analyser.UI
{
    public class DatasetItem : MonoBehaviour
    {
        [SerializeField] private TMP_Text titleField;
        [SerializeField] private TMP_Text typeField;
        [SerializeField] private TMP_Text modelField;
        
        [SerializeField] private Image subRowHighlight;
        
        public void SetDataset(int index, IDataset dataset)
        {
            // The stripe image is optional; when it is set, it shows on even indices only.
            if (subRowHighlight != null)
            {
                subRowHighlight.enabled = index % 2 == 0;
            }
            
            titleField.text = dataset.Config.Title.Value;
            typeField.text = dataset switch
            {
                PhotoDataset => "Изображения",
                TableDataset => "Таблица",
                _ => "Другое"
            };

            // A dataset with no proposed model shows a dash instead of a title.
            modelField.text = dataset.Config.ProposedModel?.Title.Value ?? "-";
        }
    }
}
