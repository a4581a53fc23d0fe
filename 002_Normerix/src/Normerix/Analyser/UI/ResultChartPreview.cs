/*
 * Shows a chart result as its texture, with one draggable point laid over it for each chart point.
 * SetInfo stores the texture, the points and the drag plumbing, then waits until the chart image
 * has a real layout size. Only then does CreatePoints map each point from texture pixels into the
 * image's local rect. The subscription is disposed on destroy and replaced on each SetInfo call.
 */
using System;
using System.Collections.Generic;
using Normerix.Analyser.Pipelines.Results;
using Normerix.DragAndDrop;
using R3;
using UnityEngine;
using UnityEngine.UI;

namespace Normerix.Analyser.UI
{
    public class ResultChartPreview : ResultPreview
    {
        [SerializeField] private RawImage chartImage;
        [SerializeField] private RectTransform pointsContainer;

        [SerializeField] private DndChartPoint dndChartPointPrefab;
        private RectTransform _dndPreviewContainer;
        private DndDragHandler _dndDragHandler;
        
        private Texture2D _chartTexture;
        private List<ChartResultPoint> _points;
        private IDisposable _subscription;

        private void OnDestroy()
        {
            Debug.Log("Destroy points chart preview");
            _subscription?.Dispose();
        }

        public void SetInfo(RectTransform dndPreviewContainer, DndDragHandler dndDragHandler, PointsChartResult result)
        {
            _dndPreviewContainer = dndPreviewContainer;
            
            _dndDragHandler = dndDragHandler;
            _chartTexture = result.ChartTexture;
            _points = result.Points;
            
            SetCommonInfo(result);
            chartImage.texture = _chartTexture;

            _subscription?.Dispose();
            // Prepend emits the current rect at once; Where skips widths of 1 or less, as seen
            // before layout runs; Take(1) fires CreatePoints a single time and completes.
            _subscription = Observable
                .EveryValueChanged(chartImage.rectTransform, rt => rt.rect)
                .Prepend(chartImage.rectTransform.rect)
                .Where(rect => rect.width > 1f)
                .Take(1)
                .Subscribe(_ => CreatePoints());
        }

        private void CreatePoints()
        {
            int width = _chartTexture.width;
            int height = _chartTexture.height;
            Rect rect = chartImage.rectTransform.rect;
            
            foreach (ChartResultPoint point in _points)
            {
                DndChartPoint chartPoint = Instantiate(dndChartPointPrefab, pointsContainer);
                chartPoint.SetPreviewsParent(_dndPreviewContainer);
                chartPoint.SetDragHandler(_dndDragHandler);
                // Each point is bound to the photo in its meta, which hands that photo's texture
                // and photoable to the drag element.
                chartPoint.SetTargetPhotoable(point.Meta.Photo.texture, point.Meta.Photo.photoable);
                
                // Example: a 200x100 texture, point (50, 25), and a rect with x -100, y -50, width
                // 200, height 100 give 0.25 and 0.25; Y becomes 0.75 after the flip, so the local
                // position is (-50, 25).
                float normalizedX = point.Position.x / width;
                float normalizedY = point.Position.y / height;
                // Flip Y axis for UI coordinates
                normalizedY = 1f - normalizedY;
                Vector2 localPosition = new Vector2(
                    rect.x + normalizedX * rect.width,
                    rect.y + normalizedY * rect.height
                );

                chartPoint.transform.localPosition = localPosition; 
            }
        }
    }
}
