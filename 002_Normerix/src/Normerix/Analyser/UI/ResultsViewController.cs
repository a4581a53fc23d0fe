/*
 * Keeps the results panel in step with the results repository. A synchronized view builds one
 * preview per result through that result's own BuildPreview, and view change events destroy
 * previews when results are removed, replaced or reset. A label shows while the repository is
 * empty, and both subscriptions are disposed with this component.
 */
using System.Collections.Generic;
using Normerix.Analyser.Pipelines;
using Normerix.Analyser.Pipelines.Results;
using Normerix.DragAndDrop;
using ObservableCollections;
using R3;
using Reflex.Attributes;
using UnityEngine;

namespace Normerix.Analyser.UI
{
    public class ResultsViewController : MonoBehaviour
    {
        [SerializeField] private RectTransform previewsContainer;
        [SerializeField] private RectTransform dndPreviewsContainer;
        [SerializeField] private GameObject noResultsLabel;

        [Inject] private ResultsRepository _resultsRepository;
        [Inject] private DndDragHandler _dndDragHandler;
        
        private void Start()
        {
            PreinitializeResultViews();
        }

        private void PreinitializeResultViews()
        {
            ClearResultViews();
            
            // CreateView calls CreateResultView for entries already present and for each added
            // one; AddTo(this) disposes the view together with this component.
            _resultsRepository.Results
                .CreateView(CreateResultView)
                .AddTo(this)
                .ViewChanged += Results_ViewChanged;

            // Passing true emits the current count at once, so the label is correct before any
            // change happens.
            _resultsRepository.Results.ObserveCountChanged(true)
                .Subscribe(OnResultsCountChanged)
                .AddTo(this);
        }

        private void OnResultsCountChanged(int count)
        {
            noResultsLabel.SetActive(count == 0);
        }

        private ResultPreview CreateResultView(KeyValuePair<string, IPipelineResult> pipelineInfo)
        {
            return pipelineInfo.Value.BuildPreview(previewsContainer, dndPreviewsContainer, _dndDragHandler);
        }
        
        private void Results_ViewChanged(in SynchronizedViewChangedEventArgs<KeyValuePair<string, IPipelineResult>, ResultPreview> eventArgs)
        {
            switch (eventArgs.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                    // Item2 is the preview paired with the removed entry; it is detached before
                    // the deferred Destroy so the container stops listing it this frame.
                    eventArgs.OldItem.Item2.transform.SetParent(null);
                    Destroy(eventArgs.OldItem.Item2.gameObject);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    ClearResultViews();
                    break;
            }
        }

        private void ClearResultViews()
        {
            // Destroy takes effect at frame end, so each child is unparented first; without that,
            // childCount would not drop and this loop would not end.
            while (previewsContainer.childCount > 0)
            {
                Transform rt = previewsContainer.GetChild(0);
                rt.SetParent(null);
                Destroy(rt.gameObject);
            }
        }
    }
}
