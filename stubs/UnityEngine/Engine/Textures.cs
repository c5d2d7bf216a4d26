// Stand-in for Unity (UnityEngine): textures (with a real pixel array), render textures and sprites.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGBAHalf = 17, RGBAFloat = 20 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7, RFloat = 14 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }

    // A texture: its size and a pixel array (row 0 at the bottom, as in Unity).
    public class Texture : Object
    {
        internal Color[] pixels = new Color[0];

        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;

        protected void Allocate(int w, int h)
        {
            width = Math.Max(0, w);
            height = Math.Max(0, h);
            pixels = new Color[width * height];
        }

        // Nearest-pixel copy of another texture's pixels, scaled to this size.
        internal void CopyPixelsFrom(Texture source)
        {
            if (width == 0 || height == 0 || source.width == 0 || source.height == 0) return;
            for (int y = 0; y < height; y++)
            {
                int sy = y * source.height / height;
                for (int x = 0; x < width; x++)
                    pixels[y * width + x] = source.pixels[sy * source.width + x * source.width / width];
            }
        }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear = false)
        {
            format = textureFormat;
            Allocate(width, height);
        }

        public TextureFormat format { get; }
        public int applyCount { get; private set; }

        private int Index(int x, int y)
        {
            if (wrapMode == TextureWrapMode.Repeat)
            {
                x = ((x % width) + width) % width;
                y = ((y % height) + height) % height;
            }
            else
            {
                x = Math.Clamp(x, 0, width - 1);
                y = Math.Clamp(y, 0, height - 1);
            }
            return y * width + x;
        }

        public Color GetPixel(int x, int y) => width == 0 || height == 0 ? default : pixels[Index(x, y)];

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color;
        }

        public void SetPixels(Color[] colors)
        {
            if (colors.Length != pixels.Length)
                throw new ArgumentException("Texture2D.SetPixels: array size " + colors.Length + " does not match " + width + "x" + height);
            Array.Copy(colors, pixels, colors.Length);
        }

        public Color32[] GetPixels32()
        {
            var result = new Color32[pixels.Length];
            for (int i = 0; i < pixels.Length; i++) result[i] = pixels[i];
            return result;
        }

        // Copies a block of the active render texture into this texture at (destX, destY).
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture rt = RenderTexture.active;
            if (rt == null) return;
            int sx0 = (int)source.x, sy0 = (int)source.y;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = sx0 + x, sy = sy0 + y, dx = destX + x, dy = destY + y;
                    if (sx < 0 || sy < 0 || sx >= rt.width || sy >= rt.height) continue;
                    if (dx < 0 || dy < 0 || dx >= width || dy >= height) continue;
                    pixels[dy * width + dx] = rt.pixels[sy * rt.width + sx];
                }
        }

        // ImageConversion.LoadImage: takes the image's size and pixels (PNG, as the WWW stand-in reads); false where it cannot.
        public bool LoadImage(byte[] data)
        {
            Texture2D image = PngDecoder.Read(data);
            if (image == null) return false;
            Allocate(image.width, image.height);
            SetPixels(image.pixels);
            return true;
        }

        public void Apply() => Apply(true);
        public void Apply(bool updateMipmaps) => applyCount++;

        // A real PNG file (8-bit RGB or RGBA by format) of the pixels, top row first.
        public byte[] EncodeToPNG()
        {
            bool alpha = format != TextureFormat.RGB24;
            int channels = alpha ? 4 : 3;
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[y * width + x];
                    raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b);
                    if (alpha) raw.WriteByte(c.a);
                }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw.GetBuffer(), 0, (int)raw.Length);

            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            var ihdr = new byte[13];
            WriteBE(ihdr, 0, (uint)width);
            WriteBE(ihdr, 4, (uint)height);
            ihdr[8] = 8;
            ihdr[9] = (byte)(alpha ? 6 : 2);
            WriteChunk(png, "IHDR", ihdr);
            WriteChunk(png, "IDAT", z.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void WriteBE(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        private static void WriteChunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            WriteBE(head, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFFu;
            for (int i = 4; i < 8; i++) crc = Crc(crc, head[i]);
            foreach (byte b in data) crc = Crc(crc, b);
            var tail = new byte[4];
            WriteBE(tail, 0, crc ^ 0xFFFFFFFFu);
            s.Write(tail, 0, 4);
        }

        private static uint Crc(uint crc, byte b)
        {
            crc ^= b;
            for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
            return crc;
        }
    }

    // A texture cameras draw into. Temporary ones are pooled by size as in Unity.
    public class RenderTexture : Texture
    {
        private static readonly System.Collections.Generic.List<RenderTexture> pool = new System.Collections.Generic.List<RenderTexture>();

        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.depth = depth;
            this.format = format;
            Allocate(width, height);
        }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }

        // Frees the pixels: they read back cleared.
        public void Release() => pixels = new Color[width * height];

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default)
        {
            lock (pool)
            {
                int i = pool.FindIndex(t => t.width == width && t.height == height && t.depth == depthBuffer && t.format == format);
                if (i >= 0) { RenderTexture t = pool[i]; pool.RemoveAt(i); return t; }
            }
            return new RenderTexture(width, height, depthBuffer, format) { name = "TempBuffer" };
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp == null) return;
            lock (pool) if (!pool.Contains(temp)) pool.Add(temp);
        }
    }

    // A part of a texture shown in 2D.
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite
            {
                texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                name = texture != null ? texture.name : "",
            };
        }
    }
}
