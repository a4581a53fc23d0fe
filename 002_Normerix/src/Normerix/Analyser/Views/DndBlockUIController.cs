/*
 * Fills a side panel with one draggable element per block prefab in the editor's block list. It
 * enables or disables each element by how many copies the pipeline already holds. Editor events
 * drive it: a pipeline change rebuilds the list, a block-count change refreshes interactability,
 * and opening the panel refreshes it first. Elements are keyed by their prefab's BlockInfo
 * UniqueId, which ties the list to both count maps.
 */
using System.Collections.Generic;
using Normerix.Analyser.UI;
using Normerix.DragAndDrop;
using Reflex.Attributes;
using UnityEngine;

namespace Normerix.Analyser.Views
{
    public class DndBlockUIController : MonoBehaviour
    {
        [SerializeField] private SidePanel sidePanel;
        [SerializeField] private DndBlockElement _dndBlockItem;
        [SerializeField] private Transform _blockItemsParent;
        [SerializeField] private Transform _previewsParent;

        /// <summary>
        /// Maps each UniqueId to its element; the dictionary is replaced on each rebuild.
        /// </summary>
        private Dictionary<string, DndBlockElement> _blockMap = new();

        [Inject] private readonly Core.AnalyserEditor _editor;
        [Inject] private readonly DndDragHandler _dragHandler;

        /// <summary>
        /// Reflex calls this method during injection, so the subscriptions start once _editor is
        /// set.
        /// </summary>
        [Inject]
        private void Construct()
        {
            _editor.PipelineChanged += ReinitializeBlocksList;
            _editor.BlocksCountChanged += UpdateBlockElements;
        }

        private void OnDestroy()
        {
            if (_editor)
            {
                _editor.PipelineChanged -= ReinitializeBlocksList;
                _editor.BlocksCountChanged -= UpdateBlockElements;
            }
        }

        public void TogglePanel()
        {
            if (!sidePanel.IsOpen)
            {
                UpdateBlockElements();
                sidePanel.Open();
            }
            else
                sidePanel.Close();
        }

        public void ClosePanel()
        {
            sidePanel.CloseImmediately();
        }

        private void ReinitializeBlocksList()
        {
            if (sidePanel.IsOpen)
                sidePanel.Close();

            foreach (Transform itemTransform in _blockItemsParent)
                Destroy(itemTransform.gameObject);

            _blockMap = new Dictionary<string, DndBlockElement>();

            foreach (Blocks.BlockPrefabConfig blockPrefabConfig in _editor.BlocksList.BlockPrefabs)
            {
                DndBlockElement element = Instantiate(_dndBlockItem, _blockItemsParent);
                element.Initialize(_editor, _dragHandler, _previewsParent, blockPrefabConfig.Prefab);

                // Each prefab needs a BlockInfo component, and Dictionary.Add throws if two
                // prefabs share a UniqueId.
                _blockMap.Add(
                    blockPrefabConfig.Prefab.GetComponent<Blocks.BlockInfo>().UniqueId,
                    element
                );
            }
        }

        private void UpdateBlockElements()
        {
            Dictionary<string, int> blocksMap = _editor.BlocksCountMap;
            Dictionary<string, int> maxBlocksMap = _editor.BlocksList.GetMaxCountOnPipeline();

            foreach ((string uniqueId, DndBlockElement dndBlockElement) in _blockMap)
            {
                // An element changes only when its id is in both maps, and a maximum of 0 means no
                // limit. Example: with max 3, an element with 2 placed stays enabled, and one with
                // 3 placed is disabled.
                if (blocksMap.TryGetValue(uniqueId, out int number) &&
                    maxBlocksMap.TryGetValue(uniqueId, out int max))
                    dndBlockElement.SetInteractable(max == 0 || number < max);
            }
        }
    }
}
