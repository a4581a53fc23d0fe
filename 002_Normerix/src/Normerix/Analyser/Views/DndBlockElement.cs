/*
 * Makes a palette entry for one analyser block type that can be dragged into the editor.
 * Initialize must run first: it stores the editor, the block prefab and the preview parent, and
 * fills the static preview from the prefab's BlockInfo. During a drag, CreatePreview spawns a
 * separate preview instance under that parent; on drop, HandleDrop asks the editor to create the
 * block at the drop position. Both do nothing while the button is not interactable, so
 * SetInteractable decides whether the entry can be dragged.
 */
using Normerix.Analyser.Blocks;
using Normerix.Analyser.Core;
using Normerix.DragAndDrop;
using UnityEngine;
using UnityEngine.UI;

namespace Normerix.Analyser.Views
{
    public class DndBlockElement : DndElement
    {
        [SerializeField]
        private DndBlockPreview previewComponent;
        [SerializeField]
        private DndBlockPreview previewPrefab;

        [SerializeField]
        private Button button;
        [SerializeField]
        private Image background;
        [SerializeField]
        private Color interactableColor = Color.white;
        [SerializeField]
        private Color nonInteractableColor = Color.white;

        private AnalyserEditor _editor;
        private AnalyserBlock _blockPrefab;
        private Transform _previewParent;

        /// <summary>
        /// This needs _blockPrefab, which is set only in Initialize.
        /// </summary>
        private BlockInfo GetBlockInfo()
        {
            return _blockPrefab.GetComponent<BlockInfo>();
        }
    
        public void Initialize(AnalyserEditor editor, DndDragHandler dragHandler, Transform previewParent, AnalyserBlock blockPrefab)
        {
            SetDragHandler(dragHandler);
            _editor = editor;
            _blockPrefab = blockPrefab;
            _previewParent = previewParent;
            previewComponent.SetBlockInfo(GetBlockInfo());
        }

        public void SetInteractable(bool isInteractable)
        {
            button.interactable = isInteractable;
        }

        public override DndElementPreview CreatePreview(Vector2 position)
        {
            if (!button.interactable)
                return null;
        
            // Each drag gets a new instance from previewPrefab, separate from the static
            // previewComponent.
            var preview = Instantiate(previewPrefab, _previewParent);
            preview.UpdatePosition(position);
            preview.SetBlockInfo(GetBlockInfo());
        
            return preview;
        }

        public override void HandleDrop(DndAcceptZone zone, Vector2 position)
        {
            if (!button.interactable)
                return;
        
            _editor.CreateBlock(_blockPrefab, position, false);
        }
    }
}
