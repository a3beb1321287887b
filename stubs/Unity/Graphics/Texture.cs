// Stand-in for UnityEngine's Texture, Texture2D and RenderTexture, written from the callers in src/ and
// the other stand-ins. A Texture2D keeps its pixels in memory in its format's byte layout, bottom row
// first as Unity does; images decode through StbImageSharp and encode through StbImageWriteSharp.
// Nothing is drawn, so reading the screen gives black pixels.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;
using Unity.Collections;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class RenderTexture : Texture
    {
        // The target ReadPixels reads from (null: the screen).
        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Texture2D : Texture
    {
        [SerializeField] int w, h;
        [SerializeField] TextureFormat fmt;
        [SerializeField] byte[] raw;

        Texture2D() { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            name = "";
            Allocate(width, height, textureFormat);
        }

        public override int width { get => w; set { } }
        public override int height { get => h; set { } }
        public TextureFormat format => fmt;

        // Pinned, so a pointer from GetRawTextureData stays valid.
        void Allocate(int width, int height, TextureFormat format)
        {
            w = Math.Max(width, 0);
            h = Math.Max(height, 0);
            fmt = format;
            raw = GC.AllocateArray<byte>(w * h * Bpp, pinned: true);
        }
        int Bpp => fmt == TextureFormat.RGB24 ? 3 : 4;

        Color32 Read(int i)
        {
            int o = i * Bpp;
            switch (fmt)
            {
                case TextureFormat.RGB24: return new Color32(raw[o], raw[o + 1], raw[o + 2], 255);
                case TextureFormat.ARGB32: return new Color32(raw[o + 1], raw[o + 2], raw[o + 3], raw[o]);
                default: return new Color32(raw[o], raw[o + 1], raw[o + 2], raw[o + 3]);
            }
        }
        void Write(int i, Color32 c)
        {
            int o = i * Bpp;
            if (fmt == TextureFormat.ARGB32) { raw[o] = c.a; o++; }
            raw[o] = c.r;
            raw[o + 1] = c.g;
            raw[o + 2] = c.b;
            if (fmt == TextureFormat.RGBA32) raw[o + 3] = c.a;
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < w && y < h) Write(y * w + x, color);
        }
        public Color[] GetPixels()
        {
            var c = new Color[w * h];
            for (int i = 0; i < c.Length; i++) c[i] = Read(i);
            return c;
        }
        public void SetPixels(Color[] colors) => SetPixels(0, 0, w, h, colors);
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }
        public NativeArray<T> GetRawTextureData<T>() where T : struct
        {
            if (typeof(T) != typeof(byte)) throw new NotSupportedException("Only byte views of a texture are supported.");
            return new NativeArray<T>((T[])(object)raw);
        }
        // Uploads to the GPU in Unity; nothing to do here.
        public void Apply() { }
        // The contents after a resize are undefined in Unity; here they are cleared.
        public bool Resize(int width, int height)
        {
            Allocate(width, height, fmt);
            return true;
        }

        // Copies from the screen, which nothing draws on: the block comes out opaque black.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            int sx = Mathf.Max(0, (int)source.x), sy = Mathf.Max(0, (int)source.y);
            int tw = RenderTexture.active != null ? RenderTexture.active.width : Screen.width;
            int th = RenderTexture.active != null ? RenderTexture.active.height : Screen.height;
            int bw = Mathf.Min((int)source.xMax, tw) - sx, bh = Mathf.Min((int)source.yMax, th) - sy;
            for (int j = 0; j < bh; j++)
                for (int i = 0; i < bw; i++)
                    SetPixel(destX + i, destY + j, Color.black);
        }

        // PNG comes in as ARGB32, anything else (JPG) as RGB24, resized to the image, as in Unity.
        public bool LoadImage(byte[] data, bool markNonReadable = false)
        {
            ImageResult img;
            try { img = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            if (img == null || img.Data == null) return false;
            bool png = data.Length > 4 && data[0] == 0x89 && data[1] == (byte)'P';
            Allocate(img.Width, img.Height, png ? TextureFormat.ARGB32 : TextureFormat.RGB24);
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int o = ((h - 1 - y) * w + x) * 4;
                    Write(y * w + x, new Color32(img.Data[o], img.Data[o + 1], img.Data[o + 2], img.Data[o + 3]));
                }
            return true;
        }

        public byte[] EncodeToPNG() => Encode(fmt != TextureFormat.RGB24, (wr, d, s, comp) => wr.WritePng(d, w, h, comp, s));
        public byte[] EncodeToJPG(int quality = 75) => Encode(false, (wr, d, s, comp) => wr.WriteJpg(d, w, h, comp, s, quality));

        // Hands the writer the pixels top row first, as image files store them.
        byte[] Encode(bool alpha, Action<ImageWriter, byte[], Stream, StbImageWriteSharp.ColorComponents> write)
        {
            int n = alpha ? 4 : 3;
            var d = new byte[w * h * n];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    Color32 c = Read(y * w + x);
                    int o = ((h - 1 - y) * w + x) * n;
                    d[o] = c.r;
                    d[o + 1] = c.g;
                    d[o + 2] = c.b;
                    if (alpha) d[o + 3] = c.a;
                }
            var s = new MemoryStream();
            write(new ImageWriter(), d, s, alpha ? StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha : StbImageWriteSharp.ColorComponents.RedGreenBlue);
            return s.ToArray();
        }
    }
}
