/*
 * Lets the user pick one of the photo datasets held by the runtime repository and, when run,
 * publishes it as PhotosDataset for visualisation and for downstream blocks. The choice is only an
 * index into GetAllPhotoDatasets. That index is kept in a reactive property that the inspector
 * dropdown both shows and edits, and that the save data stores and restores. Because the index is
 * saved rather than the dataset, it selects whatever dataset sits at that position when the block
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Cysharp.Threading.Tasks;
using Normerix.Analyser.Core;
using Normerix.Analyser.UI;
using Normerix.Analyser.Visualisation;
using Normerix.Analyser.Workflow;
using Normerix.Blocks;
using Normerix.Localization;
using NodeGraph;
using R3;
using Reflex.Attributes;
using UnityEngine;

namespace Normerix.Analyser.Blocks
{
    public class LoadImageDataset : VisualizableBlock, ILoadBlock, IProvidesPhotos, IInspectable, ISaveableBlock
    {
        [Inject] 
        private readonly Data.RuntimeDatasetsRepository _runtimeDatasetsRepository;
        
        /// <summary>
        /// Created in AfterVisualizableBlockInitialize, so that hook must have run before the
        /// inspector, execution, save or load code, all of which read it.
        /// </summary>
        private ReactiveProperty<int> SelectedDataset { get; set; }

        public Data.PhotoDataset PhotosDataset { get; private set; }
        
        protected override void AfterVisualizableBlockInitialize()
        {
            SelectedDataset = new(0);
        }

        public override async UniTask ExecuteAsync(CancellationToken cancellationToken)
        {
            SetExecutionStatus(ExecutionStatus.Calculating);
            
            List<Data.PhotoDataset> photoDatasets = _runtimeDatasetsRepository.GetAllPhotoDatasets();
            // The saved index is used directly; outside the current dataset list the block fails
            // with an error instead.
            if (SelectedDataset.Value < 0 || SelectedDataset.Value >= photoDatasets.Count)
            {
                Logger.NotifyError("Блок " + Info.Title + ": выбранный датасет не найден.");
                SetExecutionStatus(ExecutionStatus.Error);
                return;
            }
            // For example, with three datasets and a saved index of 2 the third one is taken,
            // while an index of 3 would have taken the error branch above.
            PhotosDataset = photoDatasets[SelectedDataset.Value];
            
            await UniTask.CompletedTask;
            SetExecutionStatus(ExecutionStatus.Completed);
        }
        
        public override bool ReadyToVisualise => PhotosDataset != null;
        
        public override void Visualize(IVisualisationBuilder builder)
        {
            PhotosDataset.Visualize(builder);
        }

        [SerializeField]
        private RawOrLocalizedString datasetSelectionTitle = "Выберите·датасет";    
        public void BuildInspector(IBlockInspectorBuilder builder)
        {
            List<Data.PhotoDataset> photoDatasets = _runtimeDatasetsRepository.GetAllPhotoDatasets();
            
            // Options follow repository order, so dropdown option i is dataset i at execution time
            // as long as the repository list is unchanged.
            List<string> datasetNames = photoDatasets.Select(pd => pd.Config.Title.Value).ToList();

            builder.DropdownField()
                .SetTitle(datasetSelectionTitle.Value)
                .SetOptions(datasetNames, SelectedDataset.Value)
                .SubscribeTo(SelectedDataset)
                .OnValueChanged(this.SetFieldValue(
                    block => block.SelectedDataset.Value,
                    (block, newValue) => block.SelectedDataset.Value = newValue
                ));
        }
        
        public IBlockData GetSaveData()
        {
            return new LoadImageBlockData(this);
        }

        public void LoadFromData(IBlockData data)
        {
            // Save data of any other type is ignored without a message, leaving the current
            // selection.
            if (data is LoadImageBlockData imageData)
            {
                SelectedDataset.Value = imageData.SelectedDataset;
            }
        }
        
        public class LoadImageBlockData : IBlockData
        {
            public int SelectedDataset;
            
            /// <summary>
            /// Creates the data with index 0 when there is no block to copy from.
            /// </summary>
            public LoadImageBlockData() { }
            
            public LoadImageBlockData(LoadImageDataset block)
            {
                SelectedDataset = block.SelectedDataset.Value;
            }
        }
    }
}
