/*
 * Draws detection results onto photos. For each photo it copies the texture through an
 * asynchronous GPU readback and adjusts the reported name and accuracy from configured overrides
 * and misdetections. It then draws a box and a label with SkiaSharp on a worker thread. The drawn
 * pixels are loaded into the copied texture, which replaces the texture on a clone of the photo in
 * a new dataset with the same config. Font size, label padding and stroke width are all multiplied
 * by the caller's scale factor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Cysharp.Threading.Tasks;
using Normerix.Analyser.Data;
using PhotoSystem;
using Reflex.Attributes;
using SkiaSharp;
using Unity.Collections;
using UnityEngine;
using UnityEngine.Rendering;

namespace Normerix.Analyser.Workflow
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using PhotoSystem;
    using Normerix.Localization;

    [CreateAssetMenu(
        fileName = "New YoloV5 Model",
        menuName = "Normerix/Analyser/Models/YoloV5",
        order = 0)]
    public class YoloV5Model : AModelSo
    {
        /// <summary>
        /// Sizes are in pixels before scaling by scaleFactor.
        /// </summary>
        [SerializeField] private int fontSize = 48;
        [SerializeField] private int strokeWidth = 5;
        [SerializeField] private Color detectedObjectColor = Color.green;
        [Header("Model Options")] [SerializeField]
        private TextAsset fontAsset;

        /// <summary>
        /// Photoables that are reported as a different photoable, with their accuracy moved into a
        /// configured range.
        /// </summary>
        [field: SerializeField] public IncorrectlyDetectable[] IncorrectlyDetectables { get; private set; }
        /// <summary>
        /// Photoables whose reported name is replaced with a fixed string.
        /// </summary>
        [SerializeField] private DetectableAs[] overrideDetections;
        /// <summary>
        /// Static, so the typeface loaded from fontAsset on the first call is shared afterwards by
        /// every YoloV5Model instance.
        /// </summary>
        private static SKTypeface _detectedTypeface;

        /// <summary>
        /// Creates a texture of the same size and graphics format and fills it from a GPU readback
        /// of the original. A failed readback destroys the new texture and returns null. Passing
        /// apply as false skips the upload, which suits callers that overwrite the pixels and apply
        /// once afterwards.
        /// </summary>
        private static async UniTask<Texture2D> CopyTexture(Texture2D original, bool apply = true)
        {
            if (original == null)
            {
                Debug.LogError("Original texture is null.");
                return null;
            }

            var newTexture = new Texture2D(original.width, original.height, original.graphicsFormat,
                UnityEngine.Experimental.Rendering.TextureCreationFlags.None);
            AsyncGPUReadbackRequest readback = await AsyncGPUReadback.Request(original);
            if (readback.hasError)
            {
                Debug.LogError("AsyncGPUReadback failed.");
                Destroy(newTexture);
                return null;
            }

            var pixelData = readback.GetData<byte>();
            newTexture.SetPixelData(pixelData, 0);
            if (apply)
            {
                newTexture.Apply();
            }

            return newTexture;
        }

        public async UniTask<PhotoDataset> ProcessPhotoDataset(PhotoDataset dataset, float scaleFactor)
        {
            // For example, scaleFactor 2 with the default values gives a 96 pixel font, 16 pixel
            // padding and a 10 pixel stroke.
            float scaledFontSize = fontSize * scaleFactor;
            float labelPadding = 8 * scaleFactor;
            float scaledStrokeWidth = strokeWidth * scaleFactor;


            if (_detectedTypeface == null)
            {
                using (var stream = new SKManagedStream(new MemoryStream(fontAsset.bytes)))
                {
                    _detectedTypeface = SKTypeface.FromStream(stream);
                }
            }

            using SKFont labelFont = new SKFont(_detectedTypeface, scaledFontSize);
            PhotoDataset processedPhotos = new PhotoDataset(dataset.Config);
            // Later entries for the same photoable replace earlier ones; the same holds for the
            // misdetection map below.
            var overrideMap = new Dictionary<PhotoableData, DetectableAs>();
            if (overrideDetections != null)
            {
                foreach (var entry in overrideDetections)
                {
                    overrideMap[entry.Photoable] = entry;
                }
            }

            var incorrectlyDefinedAsMap = new Dictionary<PhotoableData, IncorrectlyDetectable>();
            if (IncorrectlyDetectables != null)
            {
                foreach (var entry in IncorrectlyDetectables)
                {
                    incorrectlyDefinedAsMap[entry.Photoable] = entry;
                }
            }

            foreach (TakenPhoto entry in dataset.Photos)
            {
                // Unity keeps channels as floats from 0 to 1 and Skia as bytes, so green (0, 1, 0,
                // 1) becomes (0, 255, 0, 255).
                var detectedColor = new SKColor((byte)(detectedObjectColor.r * 255),
                    (byte)(detectedObjectColor.g * 255),
                    (byte)(detectedObjectColor.b * 255), (byte)(detectedObjectColor.a * 255));
                // A failed copy returns null, and that photo is left out of the output.
                Texture2D newTexture = await CopyTexture(entry.texture, false);
                if (newTexture == null)
                {
                    continue;
                }
                int width = newTexture.width;
                int height = newTexture.height;

                // The raw bytes are read here on the main thread, so the worker below handles only
                // a plain array and Skia objects, since most Unity APIs are main-thread only.
                byte[] unityPixels = newTexture.GetRawTextureData();

                TakenPhoto processedEntry = entry.Clone();
                if (overrideMap.TryGetValue(entry.photoable, out DetectableAs nameOverride))
                {
                    processedEntry.localizedItemNameKey = nameOverride.DetectedAs.Value;
                }

                // This runs after the name override, so a misdetection wins. The shown name is the
                // target photoable's title, or the target's own override string when one exists.
                if (incorrectlyDefinedAsMap.TryGetValue(entry.photoable, out IncorrectlyDetectable misdetection))
                {
                    var localizedMessage = misdetection.DetectedAs.Title;
                    if (overrideMap.TryGetValue(misdetection.DetectedAs, out DetectableAs targetOverride))
                    {
                        localizedMessage = targetOverride.DetectedAs.Value;
                    }

                    processedEntry.localizedItemNameKey = localizedMessage;
                    // Accuracy is mapped linearly into the range MinPercent to MaxPercent; for
                    // example, 0.5 with Min 0.2 and Max 0.4 gives 0.5 × 0.2 + 0.2 = 0.3.
                    processedEntry.accuracy =
                        processedEntry.accuracy * (misdetection.MaxPercent - misdetection.MinPercent) +
                        misdetection.MinPercent;
                }


                byte[] newPictureBytes = await UniTask.RunOnThreadPool(() =>
                {
                    // unityPixels.Length bytes are copied into a width × height BGRA bitmap, so
                    // the texture's raw data is expected to hold four bytes per pixel in that
                    // order.
                    using var skBitmap = new SKBitmap(new SKImageInfo(width, height, SKColorType.Bgra8888));
                    Marshal.Copy(unityPixels, 0, skBitmap.GetPixels(), unityPixels.Length);
                    using SKCanvas canvas = new SKCanvas(skBitmap);
                    // Unity's raw data starts with the bottom row, while Skia's canvas starts at
                    // the top. Flipping and shifting maps canvas y to bitmap row height − y, so
                    // text comes out upright in the Unity texture.
                    canvas.Scale(1, -1);
                    canvas.Translate(0, -height);
                    var rect = processedEntry.rect;
                    // Coordinates are clamped inside the image; for example, a rect.xMin of −20
                    // becomes 0.
                    int xMin = Mathf.Clamp(Mathf.RoundToInt(rect.xMin), 0, width - 1);
                    // Rect y values count from the bottom and become canvas y = height − value;
                    // for example, height 1000 and rect.yMin 100 give 900. Hence yMax here is the
                    // box's top edge in canvas space.
                    int yMin = height - Mathf.Clamp(Mathf.RoundToInt(rect.yMin), 0, height - 1);
                    int xMax = Mathf.Clamp(Mathf.RoundToInt(rect.xMax), 0, width - 1);
                    int yMax = height - Mathf.Clamp(Mathf.RoundToInt(rect.yMax), 0, height - 1);
                    using SKPaint paint = new SKPaint();
                    paint.Color = detectedColor;
                    paint.Style = SKPaintStyle.Stroke;
                    paint.StrokeWidth = scaledStrokeWidth;
                    canvas.DrawRect(new SKRect(xMin, yMin, xMax, yMax), paint);

                    using var textPaint = new SKPaint
                    {
                        Color = SKColors.White,
                        Style = SKPaintStyle.Fill
                    };

                    // The accuracy is printed with two decimals, so 0.3 shows as 0.30.
                    string labelText = $"{processedEntry.localizedItemNameKey} {processedEntry.accuracy:f2}";

                    float textWidth = labelFont.MeasureText(labelText, textPaint);
                    float labelWidth = textWidth + 2 * labelPadding;
                    // The label box is the text width plus padding on each side, and the font's
                    // x-height plus three paddings tall.
                    float labelHeight = labelFont.Metrics.XHeight + 3 * labelPadding;
                    // Starting half a stroke left of the box line aligns the label with the
                    // stroke's outer edge.
                    float labelLeft = xMin - scaledStrokeWidth / 2;
                    // The label normally sits just above the box's top edge. When there is less
                    // room above than its height, it hangs below that edge inside the box.
                    float labelBottom = yMax < labelHeight
                        ? yMax + scaledStrokeWidth / 2 + labelHeight
                        : yMax - scaledStrokeWidth / 2;
                    SKRect labelRect = new SKRect(
                        labelLeft,
                        labelBottom - labelHeight,
                        labelLeft + labelWidth,
                        labelBottom
                    );

                    using SKPaint labelPaint = new SKPaint();
                    labelPaint.Color = detectedColor;
                    labelPaint.Style = SKPaintStyle.Fill;

                    canvas.DrawRect(labelRect, labelPaint);
                    canvas.DrawText(labelText, labelLeft + labelPadding,
                        labelBottom - labelPadding, SKTextAlign.Left, labelFont,
                        textPaint);

                    // The drawn pixels are copied back into the same array, which becomes the new
                    // texture data.
                    Marshal.Copy(skBitmap.GetPixels(), unityPixels, 0, unityPixels.Length);
                    return unityPixels;
                });
                // The bytes are loaded and uploaded once here, the apply that CopyTexture skipped.
                newTexture.LoadRawTextureData(newPictureBytes);
                newTexture.Apply();

                processedEntry.texture = newTexture;
                processedPhotos.Photos.Add(processedEntry);
            }

            return processedPhotos;
        }
    }

    /// <summary>
    /// Fixed display name for one photoable.
    /// </summary>
    [Serializable]
    public class DetectableAs
    {
        [field: SerializeField] public PhotoableData Photoable { get; private set; }
        [field: SerializeField] public RawOrLocalizedString DetectedAs { get; private set; }
    }

    /// <summary>
    /// Makes one photoable be reported as another. MinPercent and MaxPercent bound the remapped
    /// accuracy when the original accuracy lies between 0 and 1.
    /// </summary>
    [Serializable]
    public class IncorrectlyDetectable
    {
        [field: SerializeField] public PhotoableData Photoable { get; private set; }
        [field: SerializeField] public PhotoableData DetectedAs { get; private set; }
        [field: SerializeField] public float MinPercent { get; private set; }
        [field: SerializeField] public float MaxPercent { get; private set; }
    }
}
