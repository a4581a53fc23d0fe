/*
 * Rebuilds the pipeline list on open from the pipelines repository, creating one PipelineItem per
 * pipeline, and wires each row's edit button to open the editor through the hub.
 */
using Normerix.Analyser.Lessons;
using Normerix.Analyser.Pipelines;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Normerix.DragAndDrop;
using Normerix.UI.Tabs;
using Reflex.Attributes;

namespace Normerix.Analyser.UI
{
    public class PipelinesPage : Page
    {
        [SerializeField] private PipelineItem pipelineItemPrefab;
        [SerializeField] private Transform pipelinesContainer;

        [Inject] private readonly PipelinesRepository _pipelinesRepository;
        [Inject] private readonly AnalyserHub _analyserHub;
        
        public override void OnOpen()
        {
            if (_analyserHub.IsEditorOpened)
            {
                _analyserHub.CloseEditor();
                // If closing the editor leaves this page marked as opened, the method returns here
                // without rebuilding the list.
                if (IsOpened) return;
            }
            
            foreach (Transform pipelineTransform in pipelinesContainer)
            {
                Destroy(pipelineTransform.gameObject);
            }
            

            var pipelines = _pipelinesRepository.Pipelines;
            // Numbering starts at 1, so the first row has an odd index and no stripe.
            int index = 1;
            foreach (Pipeline pipeline in pipelines)
            {
                PipelineItem item = Instantiate(pipelineItemPrefab, pipelinesContainer);
                item.SetPipeline(index, pipeline);

                // The edit button opens the editor for the pipeline of its own row.
                // Removes listeners that may have been set up on the prefab.
                item.EditButton.onClick.RemoveAllListeners();
                // The foreach variable is fresh on each iteration in C#, so each lambda captures
                // its own row's pipeline and not the last one.
                item.EditButton.onClick.AddListener(() =>
                {
                    _analyserHub.OpenEditor(pipeline);
                });
                index++;
            }
        }
    }
}
