// Stand-in for Unity's UnityEngine.Sprite (engine not shipped): a texture region with a pivot.
using System;

namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        private Sprite() { }

        public Texture2D texture { get; private set; }

        /// <summary>The region of the texture, in pixels.</summary>
        public Rect rect { get; private set; }

        /// <summary>The pivot in pixels from the rect's bottom-left corner.</summary>
        public Vector2 pivot { get; private set; }

        public float pixelsPerUnit { get; private set; }

        /// <param name="pivot">Normalized (0..1) inside <paramref name="rect"/>, as in Unity.</param>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            if (texture == null)
                throw new ArgumentNullException(nameof(texture));
            if (rect.x < 0 || rect.y < 0 || rect.xMax > texture.width || rect.yMax > texture.height)
            {
                Debug.LogError($"Could not create sprite ({rect.x}, {rect.y}, {rect.width}, {rect.height}) from a {texture.width}x{texture.height} texture.");
                return null;
            }
            return new Sprite
            {
                texture = texture,
                rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit,
            };
        }
    }
}
