/*
 * Renders a line chart into a Unity Texture2D using SkiaSharp. RenderChart validates the data,
 * draws the layers in a fixed order onto a CPU surface, encodes the result to PNG and loads it
 * into a new texture. It also records the pixel position of every data point. Every data-to-pixel
 * mapping goes through GetDataBounds, so the line, points, labels and PointPositions share the
 * same scale. The drawer owns the texture and a cached typeface between renders, and Dispose
 * releases both.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using SkiaSharp;


namespace Normerix.Analyser.Charts
{
    public class SkiaLinearChartDrawer
    {
        /// <summary>
        /// Pixel coordinates on the rendered canvas, measured from its top-left corner with y
        /// increasing downward, one per data point in input order. Replaced only by a successful
        /// render.
        /// </summary>
        public IReadOnlyList<Vector2> PointPositions { get; private set; } = new List<Vector2>();

        public string ChartTitle { get; set; } = "Chart";
        
        /// <summary>
        /// Replaced on every successful render; the previous texture is destroyed, so callers must
        /// re-read this after each render.
        /// </summary>
        public Texture2D ChartTexture { get; private set; }

        /// <summary>
        /// Loaded from parameters.FontAsset on first use and kept afterwards. A different FontAsset
        /// passed later is ignored until Dispose clears the cache.
        /// </summary>
        private SKTypeface _cachedTypeface;

        /// <summary>
        /// On invalid input it logs and returns before anything is destroyed, so the previous
        /// texture and point positions remain in place.
        /// </summary>
        public void RenderChart(List<float> xValues, List<float> yValues, SkiaLinearChartParameters parameters)
        {
            if (xValues == null || yValues == null || parameters == null)
            {
                Debug.LogError("Invalid input: xValues, yValues, and parameters must not be null");
                return;
            }
            
            if (xValues.Count == 0 || yValues.Count == 0)
            {
                Debug.LogWarning("Empty data provided for chart rendering");
                return;
            }

            if (xValues.Count != yValues.Count)
            {
                Debug.LogError("X and Y value lists must have the same count!");
                return;
            }

            // The old texture is destroyed only after validation passes, so a rejected call leaves
            // the last chart intact.
            if (ChartTexture != null)
            {
                UnityEngine.Object.Destroy(ChartTexture);
                ChartTexture = null;
            }

            using (var surface = SKSurface.Create(new SKImageInfo(parameters.Width, parameters.Height)))
            {
                var canvas = surface.Canvas;
                
                canvas.Clear(parameters.BackgroundColor.ToSKColor());

                var typeface = GetTypeface(parameters);

                // The drawing order sets the layering: background area, then title, grid, axes and
                // labels, then the data line, with points on top so they cover the line.
                DrawChartArea(canvas, parameters);

                if (parameters.ShowTitle)
                {
                    DrawTitle(canvas, typeface, parameters);
                }
                
                if (parameters.ShowGrid)
                {
                    DrawGrid(canvas, parameters);
                }

                if (parameters.ShowAxes)
                {
                    DrawAxes(canvas, parameters);
                }

                if (parameters.ShowLabels)
                {
                    DrawLabels(canvas, typeface, xValues, yValues, parameters);
                }

                DrawLine(canvas, xValues, yValues, parameters);

                if (parameters.ShowPoints)
                {
                    DrawPoints(canvas, xValues, yValues, parameters);
                }

                using (var image = surface.Snapshot())
                {
                    // PNG encoding (quality 100) followed by LoadImage moves the Skia pixels into
                    // Unity's texture. LoadImage takes the size from the PNG data.
                    using (var data = image.Encode(SKEncodedImageFormat.Png, 100))
                    {
                        var bytes = data.ToArray();
                        ChartTexture = new Texture2D(parameters.Width, parameters.Height, TextureFormat.RGBA32, false);
                        ChartTexture.filterMode = parameters.FilterMode;
                        ChartTexture.LoadImage(bytes);
                        ChartTexture.Apply();
                        
                        // Computed with the same bounds as DrawLine and DrawPoints, so these
                        // positions sit exactly on the drawn markers.
                        PointPositions = CalculatePoints(xValues, yValues, parameters);
                    }
                }
            }
        }

        /// <summary>
        /// If FontAsset is absent, or the bytes do not produce a typeface, Skia's default typeface
        /// is used. In that failure case loading is attempted again on the next call.
        /// </summary>
        private SKTypeface GetTypeface(SkiaLinearChartParameters parameters)
        {
            if (_cachedTypeface == null && parameters.FontAsset != null)
            {
                // FontAsset.bytes are treated as the raw bytes of a font file.
                using var stream = new SKManagedStream(new MemoryStream(parameters.FontAsset.bytes));
                _cachedTypeface = SKTypeface.FromStream(stream);
            }
            return _cachedTypeface ?? SKTypeface.Default;
        }

        void DrawChartArea(SKCanvas canvas, SkiaLinearChartParameters parameters)
        {
            using var paint = new SKPaint
            {
                Color = parameters.ChartAreaColor.ToSKColor(),
                Style = SKPaintStyle.Fill,
                IsAntialias = true
            };

            // The plot rectangle is the canvas minus the four pixel paddings. Grid, axes, line and
            // labels are all positioned relative to this same rectangle.
            var chartRect = new SKRect(
                parameters.PaddingLeft,
                parameters.PaddingTop,
                parameters.Width - parameters.PaddingRight,
                parameters.Height - parameters.PaddingBottom);

            canvas.DrawRect(chartRect, paint);
        }
        
        private void DrawTitle(SKCanvas canvas, SKTypeface typeface, SkiaLinearChartParameters parameters)
        {
            using (var paint = ChartMisc.CreateTextPaint(
                       typeface, parameters.TitleColor, parameters.TitleFontSize,
                       SKTextAlign.Center, parameters.TitleAntialias))
            using (var font = paint.ToFont())
            {
                float x = parameters.Width / 2f;
                // The text is centred horizontally. Offsetting the baseline by half the x-height
                // roughly centres the lowercase glyphs vertically within the top padding band.
                float y = parameters.PaddingTop / 2f + font.Metrics.XHeight / 2f;
                canvas.DrawText(ChartTitle, x, y, paint.TextAlign, font, paint);
            }
        }

        /// <summary>
        /// The grid-line counts are segment counts: N gives N+1 lines, so both edges of the plot
        /// rectangle get a line. With Height 1024, paddings of 100 top and bottom and 5 lines,
        /// horizontal lines fall every 164.8 px from y=100 to y=924.
        /// </summary>
        void DrawGrid(SKCanvas canvas, SkiaLinearChartParameters parameters)
        {
            using var paint = new SKPaint
            {
                Color = parameters.GridColor.ToSKColor(),
                StrokeWidth = parameters.GridLineWidth,
                Style = SKPaintStyle.Stroke,
                IsAntialias = true
            };

            var chartWidth = parameters.Width - parameters.PaddingLeft - parameters.PaddingRight;
            var chartHeight = parameters.Height - parameters.PaddingTop - parameters.PaddingBottom;

            for (int i = 0; i <= parameters.HorizontalGridLines; i++)
            {
                float y = parameters.PaddingTop + (chartHeight / parameters.HorizontalGridLines) * i;
                canvas.DrawLine(parameters.PaddingLeft, y, 
                    parameters.Width - parameters.PaddingRight, y, paint);
            }

            for (int i = 0; i <= parameters.VerticalGridLines; i++)
            {
                float x = parameters.PaddingLeft + (chartWidth / parameters.VerticalGridLines) * i;
                canvas.DrawLine(x, parameters.PaddingTop, 
                    x, parameters.Height - parameters.PaddingBottom, paint);
            }
        }

        void DrawAxes(SKCanvas canvas, SkiaLinearChartParameters parameters)
        {
            using var paint = new SKPaint
            {
                Color = parameters.AxisColor.ToSKColor(),
                StrokeWidth = parameters.AxisWidth,
                Style = SKPaintStyle.Stroke,
                IsAntialias = true
            };

            // Vertical axis along the left edge of the plot rectangle.
            canvas.DrawLine(
                parameters.PaddingLeft,
                parameters.PaddingTop,
                parameters.PaddingLeft,
                parameters.Height - parameters.PaddingBottom,
                paint);
            
            // Horizontal axis along the bottom edge, where the minimum Y value of the padded range
            // sits.
            canvas.DrawLine(
                parameters.PaddingLeft,
                parameters.Height - parameters.PaddingBottom,
                parameters.Width - parameters.PaddingRight,
                parameters.Height - parameters.PaddingBottom,
                paint);
        }

        /// <summary>
        /// Min/Max hold the padded data range that maps onto the plot rectangle, Width/Height are
        /// that rectangle's pixel size, and the Original fields keep the unpadded data extremes.
        /// </summary>
        private struct ChartBounds
        {
            public float MinX, MinY, MaxX, MaxY;
            public float Width, Height;
            public float OriginalMinX, OriginalMinY, OriginalMaxX, OriginalMaxY;
            
            /// <summary>
            /// Maps a data value to 0..1 across the padded range. A raw data value never lands
            /// exactly on 0 or 1 unless its padding fraction is 0.
            /// </summary>
            public float NormalizeByX(float value) => (value - MinX) / (MaxX - MinX);
            public float NormalizeByY(float value) => (value - MinY) / (MaxY - MinY);
        }

        /// <summary>
        /// Extends the data range by the padding fractions of the range. With x from 0 to 10 and
        /// 0.05 padding on both ends, the range becomes -0.5..10.5, so x=0 maps to about 0.045 of
        /// the width.
        /// </summary>
        private ChartBounds GetDataBounds(List<float> xValues, List<float> yValues, SkiaLinearChartParameters parameters)
        {
            float minX = xValues.Min();
            float maxX = xValues.Max();
            float minY = yValues.Min();
            float maxY = yValues.Max();

            float xRange = maxX - minX;
            float yRange = maxY - minY;

            // A zero range (all values equal, or a single point) is replaced by 1, which avoids
            // division by zero. With y all 3 and 0.1 padding the range becomes 2.9..3.1, so the
            // points sit at mid-height.
            if (xRange == 0) xRange = 1;
            if (yRange == 0) yRange = 1;

            float adjustedMinX = minX - xRange * parameters.XStartPadding;
            float adjustedMaxX = maxX + xRange * parameters.XEndPadding;
            float adjustedMinY = minY - yRange * parameters.YStartPadding;
            float adjustedMaxY = maxY + yRange * parameters.YEndPadding;

            float chartWidth = parameters.Width - parameters.PaddingLeft - parameters.PaddingRight;
            float chartHeight = parameters.Height - parameters.PaddingTop - parameters.PaddingBottom;

            return new ChartBounds
            {
                MinX = adjustedMinX,
                MinY = adjustedMinY,
                MaxX = adjustedMaxX,
                MaxY = adjustedMaxY,
                Width = chartWidth,
                Height = chartHeight,
                OriginalMinX = minX,
                OriginalMinY = minY,
                OriginalMaxX = maxX,
                OriginalMaxY = maxY
            };
        }

        /// <summary>
        /// Labels read the padded bounds, not the original extremes, so label values line up with
        /// the grid lines rather than with the data's minimum and maximum.
        /// </summary>
        void DrawLabels(SKCanvas canvas, SKTypeface typeface, List<float> xValues, List<float> yValues, SkiaLinearChartParameters parameters)
        {
            var bounds = GetDataBounds(xValues, yValues, parameters);

            // Builds a standard .NET fixed-point format; LabelDecimalPlaces 1 formats 2.345 as
            // "2.3".
            string decimalFormat = $"F{parameters.LabelDecimalPlaces}";
            
            using var paint = ChartMisc.CreateTextPaint(
                typeface, parameters.LabelColor, parameters.LabelFontSize, 
                SKTextAlign.Right, parameters.LabelAntialias);
            using var font = paint.ToFont();

            // Y axis labels
            for (int i = 0; i <= parameters.HorizontalGridLines; i++)
            {
                float y = parameters.PaddingTop + bounds.Height / parameters.HorizontalGridLines * i;
                // Row 0 is the top line and shows MaxY; values step down to MinY at the bottom,
                // following Skia's downward y axis. With range 0..10 and 5 lines the labels read
                // 10, 8, 6, 4, 2, 0.
                float value = bounds.MaxY - (bounds.MaxY - bounds.MinY) * i / parameters.HorizontalGridLines;
                string label = value.ToString(decimalFormat);
                
                // Right-aligned 16 px left of the plot edge, so labels end just before the axis.
                // The half x-height offset roughly centres each label on its grid line.
                canvas.DrawText(label, 
                    parameters.PaddingLeft - 16, 
                    y + font.Metrics.XHeight / 2, 
                    paint.TextAlign,
                    font,
                    paint);
            }

            // X axis labels
            paint.TextAlign = SKTextAlign.Center;
            for (int i = 0; i <= parameters.VerticalGridLines; i++)
            {
                float x = parameters.PaddingLeft + bounds.Width / parameters.VerticalGridLines * i;
                float value = bounds.MinX + (bounds.MaxX - bounds.MinX) * i / parameters.VerticalGridLines;
                string label = value.ToString(decimalFormat);
                
                // Placed below the bottom axis, one font size plus 5 px down, with each label
                // centred on its vertical grid line.
                canvas.DrawText(label,
                    x,
                    parameters.Height - parameters.PaddingBottom + parameters.LabelFontSize + 5,
                    paint.TextAlign,
                    font,
                    paint);
            }
        }

        void DrawLine(SKCanvas canvas, List<float> xValues, List<float> yValues, SkiaLinearChartParameters parameters)
        {
            // A single point gives no line segment; DrawPoints still draws its marker.
            if (xValues.Count < 2) return;

            using var paint = new SKPaint
            {
                Color = parameters.LineColor.ToSKColor(),
                StrokeWidth = parameters.LineWidth,
                Style = SKPaintStyle.Stroke,
                IsAntialias = true
            };

            var bounds = GetDataBounds(xValues, yValues, parameters);

            using var path = new SKPath();
            
            for (int i = 0; i < xValues.Count; i++)
            {
                float normalizedX = bounds.NormalizeByX(xValues[i]);
                float normalizedY = bounds.NormalizeByY(yValues[i]);

                float x = parameters.PaddingLeft + normalizedX * bounds.Width;
                // Y is inverted because Skia's origin is top-left: larger data values give smaller
                // pixel y.
                float y = parameters.Height - parameters.PaddingBottom - normalizedY * bounds.Height;

                if (i == 0)
                {
                    path.MoveTo(x, y);
                    continue;
                }

                if (parameters.SmoothLine && i > 0)
                {
                    float prevNormalizedX = bounds.NormalizeByX(xValues[i - 1]);
                    float prevNormalizedY = bounds.NormalizeByY(yValues[i - 1]);
                    float prevX = parameters.PaddingLeft + prevNormalizedX * bounds.Width;
                    float prevY = parameters.Height - parameters.PaddingBottom - prevNormalizedY * bounds.Height;

                    // Both control points share the midpoint x and take the previous and current y
                    // respectively. Each segment therefore leaves and enters its points
                    // horizontally, giving an S-shaped step rather than a curve that passes
                    // smoothly through the points.
                    float controlX = (prevX + x) / 2;
                    path.CubicTo(controlX, prevY, controlX, y, x, y);
                }
                else
                {
                    path.LineTo(x, y);
                }
            }
            
            canvas.DrawPath(path, paint);
        }

        void DrawPoints(SKCanvas canvas, List<float> xValues, List<float> yValues, SkiaLinearChartParameters parameters)
        {
            using var paint = new SKPaint
            {
                Color = parameters.PointColor.ToSKColor(),
                Style = SKPaintStyle.Fill,
                IsAntialias = true
            };

            var bounds = GetDataBounds(xValues, yValues, parameters);

            for (int i = 0; i < xValues.Count; i++)
            {
                float normalizedX = bounds.NormalizeByX(xValues[i]);
                float normalizedY = bounds.NormalizeByY(yValues[i]);

                float x = parameters.PaddingLeft + normalizedX * bounds.Width;
                float y = parameters.Height - parameters.PaddingBottom - normalizedY * bounds.Height;

                // PointRadius is in canvas pixels and does not scale with the data.
                canvas.DrawCircle(x, y, parameters.PointRadius, paint);
            }
        }

        /// <summary>
        /// Uses the same mapping as DrawLine and DrawPoints, which lets overlays or hit-testing
        /// match the rendered markers.
        /// </summary>
        List<Vector2> CalculatePoints(List<float> xValues, List<float> yValues, SkiaLinearChartParameters parameters)
        {
            List<Vector2> points = new List<Vector2>();
            var bounds = GetDataBounds(xValues, yValues, parameters);

            for (int i = 0; i < xValues.Count; i++)
            {
                float normalizedX = bounds.NormalizeByX(xValues[i]);
                float normalizedY = bounds.NormalizeByY(yValues[i]);

                float x = parameters.PaddingLeft + normalizedX * bounds.Width;
                float y = parameters.Height - parameters.PaddingBottom - normalizedY * bounds.Height;
                
                points.Add(new Vector2(x, y));
            }

            return points;
        }

        /// <summary>
        /// After disposal the drawer can render again; the next RenderChart reloads the typeface
        /// and creates a new texture.
        /// </summary>
        public void Dispose()
        {
            if (ChartTexture != null)
            {
                UnityEngine.Object.Destroy(ChartTexture);
                ChartTexture = null;
            }
            
            // Only the typeface loaded from FontAsset is held here and disposed;
            // SKTypeface.Default is never stored in the cache.
            _cachedTypeface?.Dispose();
            _cachedTypeface = null;
        }
    }
}
