using Normerix.DragAndDrop;
using PhotoSystem;
using UnityEngine;
using UnityEngine.UI;

namespace Normerix.Analyser.UI
{
    /// <summary>
    /// Компонент представления результата, перетаскиваемого в хаб анализатора и доступного для помещения в слоты <see cref="AnomalyItem"/>.
    /// </summary>
    public class DndResultElement : DndElement
    {
        [SerializeField]
        private DndResultPreview dndResultPreview;

        private RectTransform _previewsParent;
        private Texture _targetTexture;
        private PhotoableData _targetPhotoable;

        /// <summary>
        /// Создать визуальное представление при перетаскивании.
        /// </summary>
        public override DndElementPreview CreatePreview(Vector2 position)
        {
            // Previews are created under the shared container, so it must be set before a drag
            // begins.
            var preview = Instantiate(dndResultPreview, _previewsParent);
            preview.Image.texture = _targetTexture;
            return preview;
        }

        /// <summary>
        /// Обработать помещение результата в зону приёма.
        /// </summary>
        public override void HandleDrop(DndAcceptZone zone, Vector2 position)
        {
            var anomalyItem = zone.GetComponent<AnomalyItem>();
            if (anomalyItem != null)
            {
                anomalyItem.SetResult(_targetTexture, _targetPhotoable);
                // Subscribes to each drop, and unsubscribes again when that slot is cleared or
                // replaced.
                anomalyItem.AnomalyCleared += OnAnomalyCleared;
                OnAnomalySet(anomalyItem);
            }
        }

        protected virtual void OnAnomalySet(AnomalyItem anomalyItem)
        {
        }

        protected virtual void OnAnomalyCleared(AnomalyItem clearedAnomaly)
        {
            // Unsubscribing here means one drop produces one handler call.
            clearedAnomaly.AnomalyCleared -= OnAnomalyCleared;
        }

        /// <summary>
        /// Задать контейнер для визуальных представлений.
        /// </summary>
        public void SetPreviewsParent(RectTransform resultPreviewsContainer)
        {
            _previewsParent = resultPreviewsContainer;
        }

        /// <summary>
        /// Задать изображение и связанный с ним объект.
        /// </summary>
        public void SetTargetPhotoable(Texture texture, PhotoableData photoable)
        {
            // The texture and the target photoable are set as a pair. HandleDrop copies both into
            // the slot.
            _targetTexture = texture;
            _targetPhotoable = photoable;
        }
    }
}
