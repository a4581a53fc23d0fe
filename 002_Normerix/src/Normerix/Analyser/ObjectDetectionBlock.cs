/*
 * Wraps an object detection model (a YoloV5Model asset) as a graph block. It pulls a photo dataset
 * and a model from its two input ports, runs the model over the photos, and keeps the annotated
 * result so a visualisation can show it. ExecuteAsync must run first, because ReadyToVisualise and
 * Visualize depend on the PhotosDataset it assigns. A non-empty result is also handed to the
 * editor for saving, with criteria naming this block, the model and the source dataset's config.
 */
using System.Collections.Generic;
using System.Threading;
using Cysharp.Threading.Tasks;
using Normerix.Analyser.Blocks;
using Normerix.Analyser.Core;
using Normerix.Analyser.Data;
using Normerix.Analyser.Pipelines.Criteria;
using Normerix.Analyser.Pipelines.Results;
using Normerix.Analyser.UI;
using Normerix.Analyser.Views;
using Normerix.Analyser.Visualisation;
using Normerix.Analyser.Workflow;
using Normerix.Localization;
using NodeGraph;
using UnityEngine;

namespace Normerix.Analyser
{
    public class ObjectDetectionBlock : VisualizableBlock, IProvidesPhotos
    {
        /// <summary>
        /// Stays null until an execution receives a non-null input dataset. After that it holds the
        /// model's output, which can have fewer photos than the input.
        /// </summary>
        public PhotoDataset PhotosDataset { get; private set; }
        public override bool ReadyToVisualise => PhotosDataset != null;

        [SerializeField] private Port photoDatasetInPort;
        [SerializeField] private Port modelInPort;

        public override void Visualize(IVisualisationBuilder builder)
        {
            if (PhotosDataset == null || PhotosDataset.Photos.Count == 0)
            {
                builder.AddFallback("Нет изображений для визуализации");
                return;
            }

            List<TakenPhoto> photos = PhotosDataset.Photos;
            // Labels are numbered from 1 while dropdown values stay 0-based, so choosing the third
            // label yields value 2 and shows photos[2].
            string[] options = new string[photos.Count];
            for (int i = 0; i < photos.Count; i++)
            {
                options[i] = $"Распознанное изображение {i + 1}";
            }

            DropdownFieldEditor selectImageDropdown = builder.AddDropdown(options)
                .SetTitle("Выберите изображение")
                .SetValue(0);
            RawImagePreview imagePreview = builder.AddRawImagePreview(photos[0].texture);

            void OnSelectItem(TakenPhoto takenPhoto)
            {
                imagePreview.SetRawImage(takenPhoto.texture);
            }

            // The preview is set for the first photo before the handler is attached, so it matches
            // the dropdown's initial value of 0.
            OnSelectItem(photos[0]);
            selectImageDropdown.OnValueChanged(value => OnSelectItem(photos[value]));
        }

        public override async UniTask ExecuteAsync(CancellationToken cancellationToken)
        {
            SetExecutionStatus(ExecutionStatus.Calculating);

            ProvidersResolver resolver = new ProvidersResolver(this, Editor.Logger);
            IProvidesPhotos photoDatasetProvider =
                resolver.Resolve<IProvidesPhotos>(photoDatasetInPort);
            IProvidesYolo5Model modelProvider = resolver.Resolve<IProvidesYolo5Model>(modelInPort);

            // Any unresolved port aborts the run with an Error status; the resolver has already
            // logged its messages by this point.
            if (resolver.ReportIfErrors())
            {
                SetExecutionStatus(ExecutionStatus.Error);
                return;
            }

            YoloV5Model model = modelProvider.Model;
            PhotoDataset dataset = photoDatasetProvider.PhotosDataset;
            // A null input dataset skips processing but still ends as Completed, leaving any
            // earlier PhotosDataset in place.
            if (dataset != null)
            {
                PhotosDataset = await model.ProcessPhotoDataset(dataset, Editor.ScaleFactor);
                // Saving is skipped when no photo survived processing, for example when every
                // texture copy failed.
                if (PhotosDataset.Photos.Count > 0)
                {
                    Editor.ProcessAndTrySaveResult(new PhotoResult(
                        Editor.CurrentPipeline,
                        PhotosDataset
                    ), new HashSet<AResultCriteriaModel>
                    {
                        new ExecutedBlockModel(this),
                        new ProcessedModelModel(model),
                        new ProcessedDatasetModel(dataset.Config),
                    });
                }
            }

            SetExecutionStatus(ExecutionStatus.Completed);
        }
    }
}
