/*
 * Adds inspector rows under one content transform on behalf of a block's BuildInspector. Each
 * field method instantiates the matching prefab from BlockInspectorElements as the last child and
 * returns it for the block to configure, so rows appear in call order.
 */
using UnityEngine;

namespace Normerix.Analyser.UI
{
    public class StandartInspectorBuilder : IBlockInspectorBuilder
    {
        private readonly BlockInspectorElements _elements;
        private readonly Transform _contentParent;

        public StandartInspectorBuilder(BlockInspectorElements elements, Transform contentParent)
        {
            _elements = elements;
            _contentParent = contentParent;
        }

        public void Clear()
        {
            // Destroy is deferred to the end of the frame, so the children stay attached while the
            // loop enumerates them and schedules each one.
            foreach (Transform transform in _contentParent)
                Object.Destroy(transform.gameObject);
        }

        public IntFieldEditor IntField()
        {
            return Object.Instantiate(_elements.Int, _contentParent);
        }

        public FloatFieldEditor FloatField()
        {
            return Object.Instantiate(_elements.Float, _contentParent);
        }

        public TextFieldEditor TextField()
        {
            return Object.Instantiate(_elements.Text, _contentParent);
        }

        public BooleanFieldEditor BooleanField()
        {
            return Object.Instantiate(_elements.Boolean, _contentParent);
        }

        public DropdownFieldEditor DropdownField()
        {
            return Object.Instantiate(_elements.Dropdown, _contentParent);
        }

        public InfoText InfoText()
        {
            return Object.Instantiate(_elements.InfoText, _contentParent);
        }
    }
}
