// Stand-in for Unity's textures (engine not shipped): RGBA pixel buffers kept on the CPU, rows bottom-up as in Unity.
using System;
using UnityEngine.Experimental.Rendering;

namespace UnityEngine
{
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

    /// <summary>The 8-bit formats the stand-in keeps; the raw byte layout follows the name.</summary>
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5, BGRA32 = 14 }

    public enum RenderTextureFormat { ARGB32 = 0, Default = 7, BGRA32 = 20 }

    /// <summary>Base of every texture: size, sampling settings and the pixel buffer (Color32, row 0 at the bottom).</summary>
    public class Texture : Object
    {
        /// <summary>Byte order of one pixel in raw data (GetRawTextureData, AsyncGPUReadback).</summary>
        internal enum PixelLayout { RGBA, ARGB, BGRA, RGB }

        private int _width;
        private int _height;
        internal Color32[] Pixels = Array.Empty<Color32>();

        public int width => _width;

        public int height => _height;

        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

        public virtual GraphicsFormat graphicsFormat => GraphicsFormat.R8G8B8A8_SRGB;

        public virtual bool isReadable => true;

        internal virtual PixelLayout Layout => PixelLayout.RGBA;

        /// <summary>Resizes the buffer to transparent black.</summary>
        internal void Allocate(int w, int h)
        {
            if (w <= 0 || h <= 0)
                throw new ArgumentException($"Texture has out of range width / height ({w}x{h})");
            _width = w;
            _height = h;
            Pixels = new Color32[w * h];
        }

        /// <summary>Fills the whole buffer with one colour (a camera clearing its target, for instance).</summary>
        internal void Fill(Color32 color) => Array.Fill(Pixels, color);

        internal Color32 PixelClamped(int x, int y) =>
            Pixels[Math.Clamp(y, 0, _height - 1) * _width + Math.Clamp(x, 0, _width - 1)];

        /// <summary>Samples at normalized coordinates (0,0 = bottom-left) using <see cref="filterMode"/>, clamped at the edges.</summary>
        internal Color32 Sample(float u, float v)
        {
            var fx = u * _width - 0.5f;
            var fy = v * _height - 0.5f;
            if (filterMode == FilterMode.Point)
                return PixelClamped((int)MathF.Floor(fx + 0.5f), (int)MathF.Floor(fy + 0.5f));
            var x0 = (int)MathF.Floor(fx);
            var y0 = (int)MathF.Floor(fy);
            var tx = fx - x0;
            var ty = fy - y0;
            Color bottom = Color.LerpUnclamped(PixelClamped(x0, y0), PixelClamped(x0 + 1, y0), tx);
            Color top = Color.LerpUnclamped(PixelClamped(x0, y0 + 1), PixelClamped(x0 + 1, y0 + 1), tx);
            return Color.LerpUnclamped(bottom, top, ty);
        }

        internal static int BytesPerPixel(PixelLayout layout) => layout == PixelLayout.RGB ? 3 : 4;

        /// <summary>The pixels as raw bytes in this texture's layout, bottom row first (what the GPU would hold).</summary>
        internal byte[] EncodeRaw()
        {
            var layout = Layout;
            var bpp = BytesPerPixel(layout);
            var data = new byte[Pixels.Length * bpp];
            for (var i = 0; i < Pixels.Length; i++)
            {
                var p = Pixels[i];
                var o = i * bpp;
                switch (layout)
                {
                    case PixelLayout.RGBA: data[o] = p.r; data[o + 1] = p.g; data[o + 2] = p.b; data[o + 3] = p.a; break;
                    case PixelLayout.ARGB: data[o] = p.a; data[o + 1] = p.r; data[o + 2] = p.g; data[o + 3] = p.b; break;
                    case PixelLayout.BGRA: data[o] = p.b; data[o + 1] = p.g; data[o + 2] = p.r; data[o + 3] = p.a; break;
                    default: data[o] = p.r; data[o + 1] = p.g; data[o + 2] = p.b; break;
                }
            }
            return data;
        }

        /// <summary>Reads raw bytes in this texture's layout into the pixel buffer.</summary>
        internal void DecodeRaw(ReadOnlySpan<byte> data)
        {
            var layout = Layout;
            var bpp = BytesPerPixel(layout);
            if (data.Length < Pixels.Length * bpp)
                throw new ArgumentException($"LoadRawTextureData: not enough data provided (will result in overread). Expected {Pixels.Length * bpp} bytes, got {data.Length}.");
            for (var i = 0; i < Pixels.Length; i++)
            {
                var o = i * bpp;
                Pixels[i] = layout switch
                {
                    PixelLayout.RGBA => new Color32(data[o], data[o + 1], data[o + 2], data[o + 3]),
                    PixelLayout.ARGB => new Color32(data[o + 1], data[o + 2], data[o + 3], data[o]),
                    PixelLayout.BGRA => new Color32(data[o + 2], data[o + 1], data[o], data[o + 3]),
                    _ => new Color32(data[o], data[o + 1], data[o + 2], 255),
                };
            }
        }

        /// <summary>Copies a block of pixels, clipped to both textures.</summary>
        internal static void CopyBlock(Texture src, int srcX, int srcY, int w, int h, Texture dst, int dstX, int dstY)
        {
            for (var j = 0; j < h; j++)
            {
                int sy = srcY + j, dy = dstY + j;
                if (sy < 0 || sy >= src._height || dy < 0 || dy >= dst._height)
                    continue;
                for (var i = 0; i < w; i++)
                {
                    int sx = srcX + i, dx = dstX + i;
                    if (sx < 0 || sx >= src._width || dx < 0 || dx >= dst._width)
                        continue;
                    dst.Pixels[dy * dst._width + dx] = src.Pixels[sy * src._width + sx];
                }
            }
        }

        /// <summary>Instantiate copies the pixels, not just the reference to them.</summary>
        internal override void OnShallowCloned()
        {
            Pixels = (Color32[])Pixels.Clone();
        }
    }

    /// <summary>A CPU-readable texture.</summary>
    public class Texture2D : Texture
    {
        private TextureFormat _format;
        private bool _readable = true;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            _format = textureFormat;
            Allocate(width, height);
        }

        public Texture2D(int width, int height, GraphicsFormat format, TextureCreationFlags flags)
        {
            _format = format switch
            {
                GraphicsFormat.B8G8R8A8_SRGB or GraphicsFormat.B8G8R8A8_UNorm => TextureFormat.BGRA32,
                GraphicsFormat.R8G8B8_SRGB or GraphicsFormat.R8G8B8_UNorm => TextureFormat.RGB24,
                _ => TextureFormat.RGBA32,
            };
            Allocate(width, height);
        }

        public override GraphicsFormat graphicsFormat => _format switch
        {
            TextureFormat.BGRA32 => GraphicsFormat.B8G8R8A8_SRGB,
            TextureFormat.RGB24 => GraphicsFormat.R8G8B8_SRGB,
            _ => GraphicsFormat.R8G8B8A8_SRGB,
        };

        public override bool isReadable => _readable;

        internal override PixelLayout Layout => _format switch
        {
            TextureFormat.ARGB32 => PixelLayout.ARGB,
            TextureFormat.BGRA32 => PixelLayout.BGRA,
            TextureFormat.RGB24 => PixelLayout.RGB,
            _ => PixelLayout.RGBA,
        };

        private void CheckReadable()
        {
            if (!_readable)
                throw new InvalidOperationException($"Texture '{name}' is not readable, the texture memory can not be accessed from scripts.");
        }

        /// <summary>Pixels store 8 bits per channel, so what is read back is the colour rounded to bytes.</summary>
        private Color32 Store(Color c) => _format == TextureFormat.RGB24 ? new Color32(((Color32)c).r, ((Color32)c).g, ((Color32)c).b, 255) : c;

        public Color[] GetPixels()
        {
            CheckReadable();
            return Array.ConvertAll(Pixels, p => (Color)p);
        }

        public void SetPixels(Color[] colors)
        {
            CheckReadable();
            if (colors == null || colors.Length < Pixels.Length)
                throw new ArgumentException("Array size must be at least width*height");
            for (var i = 0; i < Pixels.Length; i++)
                Pixels[i] = Store(colors[i]);
        }

        public Color32[] GetPixels32()
        {
            CheckReadable();
            return (Color32[])Pixels.Clone();
        }

        /// <summary>Uploads to the GPU in Unity; here the CPU buffer is the texture, so only readability changes.</summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
        {
            if (makeNoLongerReadable)
                _readable = false;
        }

        /// <summary>Copies <paramref name="source"/> (pixels, origin bottom-left) of <see cref="RenderTexture.active"/> to (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            CheckReadable();
            var active = RenderTexture.active;
            if (active == null)
            {
                Debug.LogError("ReadPixels: no RenderTexture is active (the stand-in has no screen to read from).");
                return;
            }
            CopyBlock(active, (int)source.x, (int)source.y, (int)source.width, (int)source.height, this, destX, destY);
        }

        public byte[] GetRawTextureData()
        {
            CheckReadable();
            return EncodeRaw();
        }

        public void LoadRawTextureData(byte[] data)
        {
            CheckReadable();
            DecodeRaw(data);
        }

        public void SetPixelData<T>(Unity.Collections.NativeArray<T> data, int mipLevel, int sourceDataStartIndex = 0) where T : struct
        {
            CheckReadable();
            var bytes = System.Runtime.InteropServices.MemoryMarshal.AsBytes(data.AsSpan().Slice(sourceDataStartIndex));
            DecodeRaw(bytes);
        }

        /// <summary>Changes size and format, the contents become transparent black (what LoadImage does before decoding).</summary>
        internal void Reformat(int w, int h, TextureFormat textureFormat)
        {
            _format = textureFormat;
            Allocate(w, h);
        }
    }

    /// <summary>A render target: its own RGBA buffer; the active one is what <see cref="Texture2D.ReadPixels"/> reads.</summary>
    public class RenderTexture : Texture
    {
        private static RenderTexture _active;
        private readonly GraphicsFormat _graphicsFormat;
        private bool _created;

        static RenderTexture()
        {
            Engine.Resetting += () => _active = null;
        }

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.depth = depth;
            this.format = format == RenderTextureFormat.Default ? RenderTextureFormat.ARGB32 : format;
            _graphicsFormat = this.format == RenderTextureFormat.BGRA32 ? GraphicsFormat.B8G8R8A8_SRGB : GraphicsFormat.R8G8B8A8_SRGB;
            Allocate(width, height);
        }

        /// <summary>The render target ReadPixels reads from; null is the (absent) screen.</summary>
        public static RenderTexture active
        {
            get => _active != null ? _active : null;
            set => _active = value;
        }

        public int depth { get; set; }

        public RenderTextureFormat format { get; }

        public override GraphicsFormat graphicsFormat => _graphicsFormat;

        internal override PixelLayout Layout => _graphicsFormat == GraphicsFormat.B8G8R8A8_SRGB ? PixelLayout.BGRA : PixelLayout.RGBA;

        public bool Create()
        {
            _created = true;
            return true;
        }

        /// <summary>Frees the GPU memory in Unity: the contents are lost.</summary>
        public void Release()
        {
            _created = false;
            Fill(default);
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default)
        {
            var rt = new RenderTexture(width, height, depthBuffer, format) { name = "TempBuffer" };
            rt.Create();
            return rt;
        }

        /// <summary>Temporaries are not pooled here: a released one is destroyed.</summary>
        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp == null)
                return;
            if (ReferenceEquals(_active, temp))
                _active = null;
            temp.Release();
            DestroyImmediate(temp);
        }
    }
}

namespace UnityEngine.Experimental.Rendering
{
    public enum GraphicsFormat
    {
        None = 0,
        R8G8B8_SRGB = 3,
        R8G8B8A8_SRGB = 4,
        R8G8B8_UNorm = 7,
        R8G8B8A8_UNorm = 8,
        B8G8R8A8_SRGB = 88,
        B8G8R8A8_UNorm = 89,
    }

    [Flags]
    public enum TextureCreationFlags { None = 0, MipChain = 1 }
}
