using Normerix.Analyser.Pipelines.Results;
using TMPro;
using UnityEngine;

namespace Normerix.Analyser.UI
{
    /// <summary>
    /// Представление результата одного из пайплайнов.
    /// </summary>
    public abstract class ResultPreview : MonoBehaviour
    {
        [SerializeField]
        private TMP_Text titleLabel;

        /// <summary>
        /// Задать основную информацию о датафрейме.
        /// </summary>
        public void SetCommonInfo(IPipelineResult result)
        {
            // Only the title is shared. Subclasses show the rest of the result.
            titleLabel.SetText(result.Title);
        }
    }
}
