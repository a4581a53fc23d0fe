/*
 * Opens a duplicate/remove context menu when a graph node that is an AnalyserBlock is
 * right-clicked. The node event, subscribed only while enabled, records the block, updates its
 * selection and sets which buttons work. The menu's button callbacks, assigned once in Start, then
 * ask the editor to act on the selected blocks.
 */
using Normerix.Analyser.Blocks;
using Normerix.Analyser.Core;
using Normerix.UI.ContextMenu;
using NodeGraph;
using Reflex.Attributes;
using UnityEngine;

namespace Normerix.Analyser.UI
{
    public class GraphBlockContextMenu : MonoBehaviour
    {
        [SerializeField] private BlockContextMenu _blockContextMenu;
        [SerializeField] private Vector2 duplicateOffset = new(10f, 10f);

        [Inject] private readonly AnalyserEditor _editor;
        [Inject] private readonly Graph _graph;

        private AnalyserBlock _activeBlock;

        private void Start()
        {
            _blockContextMenu.onDuplicateClicked = DuplicateNode;
            _blockContextMenu.onRemoveClicked = RemoveNode;
        }

        private void OnEnable()
        {
            _graph.OnNodeRightClicked += ShowContextMenuForBlock;
        }

        private void OnDisable()
        {
            _graph.OnNodeRightClicked -= ShowContextMenuForBlock;
        }

        private void ShowContextMenuForBlock(UnityEngine.EventSystems.PointerEventData eventData, Node node)
        {
            if (node is AnalyserBlock block)
            {
                _activeBlock = block;
                // The block is put into the graph's selection, since both menu actions pass no
                // block and work through the editor's selected-block methods.
                _graph.SelectNode(_activeBlock, _graph.IsNodeSelected(_activeBlock));

                // Duplicate is offered only when the block allows it and the editor's
                // CanCreateBlock also agrees.
                var canDuplicate = block.CanDuplicate && _editor.CanCreateBlock(block);
                _blockContextMenu.UpdateButtons(canDuplicate, block.CanRemove);

                ContextMenuManager.ShowContextMenu(_blockContextMenu, eventData.position);
            }
        }

        private void DuplicateNode()
        {
            // Checked again at click time. _activeBlock keeps the last right-clicked block after
            // the menu closes.
            if (_activeBlock == null || !_activeBlock.CanDuplicate)
                return;

            _editor.DuplicateSelectedBlocks(duplicateOffset);
        }

        private void RemoveNode()
        {
            if (_activeBlock == null || !_activeBlock.CanRemove)
                return;

            _editor.RemoveSelectedBlocks();
        }
    }
}
