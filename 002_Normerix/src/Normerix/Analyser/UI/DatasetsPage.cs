/*
 * Rebuilds the datasets list each time the page opens. It closes the hub's editor if it is open,
 * destroys the existing rows, then instantiates one DatasetItem per dataset in the order the
 * runtime repository returns them.
 */
using System.Collections.Generic;
using Normerix.Analyser.Data;
using Normerix.Analyser.Lessons;
using Normerix.Analyser.Pipelines;
using Normerix.DragAndDrop;
using Normerix.UI.Tabs;
using Reflex.Attributes;
using UnityEngine;
using UnityEngine.UI;

namespace Normerix.Analyser.UI
{
    public class DatasetsPage : Page
    {
        [SerializeField] private DatasetItem datasetItemPrefab;
        [SerializeField] private Transform datasetsContainer;
        
        [Inject] private readonly AnalyserHub _analyserHub;
        [Inject] private readonly PipelinesRepository _pipelinesRepository;
        [Inject] private readonly RuntimeDatasetsRepository _runtimeDatasetsRepository;
        
        [Inject] private readonly LessonsManager _lessonsManager;
        
        public override void OnOpen()
        {
            if (_analyserHub.IsEditorOpened)
            {
                _analyserHub.CloseEditor();
            }
            
            // Old rows are destroyed before the new ones are added, so once the frame ends only
            // the fresh rows remain and reopening does not duplicate entries.
            foreach (Transform datasetTransform in datasetsContainer)
            {
                Destroy(datasetTransform.gameObject);
            }
            
            List<IDataset> datasets = _runtimeDatasetsRepository.GetAllDatasets();
            // Numbering starts at 1, so the first row gets an odd index and no stripe, and the
            // second row gets index 2 and a stripe.
            int index = 1;
            foreach (IDataset dataset in datasets)
            {
                DatasetItem item = Instantiate(datasetItemPrefab, datasetsContainer);
                item.SetDataset(index, dataset);
                index++;
            }
        }
    }
}
