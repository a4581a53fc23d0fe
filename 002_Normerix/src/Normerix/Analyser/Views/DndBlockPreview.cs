/*
 * Drag-and-drop preview that copies a block's title, background colour and icon from its
 * BlockInfo. A null BlockInfo only logs a warning, and any unassigned UI reference is skipped.
 */
using DG.Tweening;
using Normerix.Analyser.Blocks;
using Normerix.Analyser.UI;
using Normerix.DragAndDrop;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Normerix.Analyser.Views
{
    public class DndBlockPreview : DndElementPreview
    {
        [SerializeField] private TMP_Text titleField;
        [SerializeField] private Image iconImage;
        [SerializeField] private Graphic background;

        public void SetBlockInfo(BlockInfo blockInfo)
        {
            if (blockInfo == null)
            {
                Debug.LogWarning("BlockInfo is null. Cannot set node info.");
                return;
            }

            if (titleField != null)
                titleField.text = blockInfo.Title;

            if (background != null)
                background.color = blockInfo.BackgroundColor;

            // A null icon sprite leaves the image's existing sprite in place.
            if (iconImage != null && blockInfo.IconSprite != null)
                iconImage.sprite = blockInfo.IconSprite;
        }
    }
}
