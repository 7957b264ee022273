// Stand-in for UnityEngine.Texture, Texture2D, TextureFormat, RenderTexture and Sprite (Unity engine, not available here).
// Texture2D keeps real pixels (row 0 at the bottom, as in Unity) and encodes/decodes with ImageSharp.
using System;
using System.IO;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.Formats.Png;
using SixLabors.ImageSharp.PixelFormats;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public class Texture : Object
    {
        internal int pixelWidth;
        internal int pixelHeight;

        public virtual int width
        {
            get { return pixelWidth; }
        }

        public virtual int height
        {
            get { return pixelHeight; }
        }
    }

    public class Texture2D : Texture
    {
        Color32[] pixels;
        TextureFormat textureFormat;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// The mipmap flag is ignored: only one level of pixels is kept, where Unity also builds
        /// the smaller mip levels.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            pixelWidth = width;
            pixelHeight = height;
            textureFormat = format;
            pixels = new Color32[width * height];
        }

        bool HasAlpha
        {
            get { return textureFormat != TextureFormat.RGB24; }
        }

        internal override Object CloneAsset()
        {
            Texture2D copy = (Texture2D)base.CloneAsset();
            copy.pixels = (Color32[])pixels.Clone();
            return copy;
        }

        public void Apply()
        {
        }

        public Color[] GetPixels()
        {
            Color[] result = new Color[pixels.Length];
            for (int i = 0; i < pixels.Length; i++)
            {
                Color32 c = pixels[i];
                result[i] = new Color(c.r / 255f, c.g / 255f, c.b / 255f, HasAlpha ? c.a / 255f : 1f);
            }
            return result;
        }

        public void SetPixels(Color[] colors)
        {
            if (colors.Length != pixels.Length)
            {
                throw new ArgumentException("SetPixels: " + colors.Length + " colours for a " + pixelWidth + "x" + pixelHeight + " texture");
            }
            for (int i = 0; i < colors.Length; i++)
            {
                Color c = colors[i];
                pixels[i] = new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), HasAlpha ? ToByte(c.a) : (byte)255);
            }
        }

        // Cameras draw nothing here, so the source holds only the colour the last render cleared it to.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            Color c = RenderTexture.active != null ? RenderTexture.active.color : Camera.ScreenColor;
            Color32 value = new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), HasAlpha ? ToByte(c.a) : (byte)255);
            int w = (int)source.width;
            int h = (int)source.height;
            for (int y = Math.Max(destY, 0); y < Math.Min(destY + h, pixelHeight); y++)
            {
                for (int x = Math.Max(destX, 0); x < Math.Min(destX + w, pixelWidth); x++)
                {
                    pixels[y * pixelWidth + x] = value;
                }
            }
        }

        static byte ToByte(float f)
        {
            return (byte)Math.Round(Math.Clamp(f, 0f, 1f) * 255f);
        }

        public bool LoadImage(byte[] data)
        {
            Image<Rgba32> image;
            SixLabors.ImageSharp.Formats.IImageFormat detected;
            try
            {
                image = Image.Load<Rgba32>(data, out detected);
            }
            catch (Exception)
            {
                return false;
            }
            using (image)
            {
                pixelWidth = image.Width;
                pixelHeight = image.Height;
                textureFormat = detected is JpegFormat ? TextureFormat.RGB24 : TextureFormat.RGBA32;
                pixels = new Color32[pixelWidth * pixelHeight];
                for (int y = 0; y < pixelHeight; y++)
                {
                    for (int x = 0; x < pixelWidth; x++)
                    {
                        Rgba32 p = image[x, pixelHeight - 1 - y];
                        pixels[y * pixelWidth + x] = new Color32(p.R, p.G, p.B, p.A);
                    }
                }
            }
            return true;
        }

        Image<Rgba32> ToImage()
        {
            Image<Rgba32> image = new Image<Rgba32>(pixelWidth, pixelHeight);
            for (int y = 0; y < pixelHeight; y++)
            {
                for (int x = 0; x < pixelWidth; x++)
                {
                    Color32 c = pixels[y * pixelWidth + x];
                    image[x, pixelHeight - 1 - y] = new Rgba32(c.r, c.g, c.b, HasAlpha ? c.a : (byte)255);
                }
            }
            return image;
        }

        public byte[] EncodeToPNG()
        {
            using (Image<Rgba32> image = ToImage())
            using (MemoryStream stream = new MemoryStream())
            {
                image.SaveAsPng(stream, new PngEncoder { ColorType = HasAlpha ? PngColorType.RgbWithAlpha : PngColorType.Rgb });
                return stream.ToArray();
            }
        }

        public byte[] EncodeToJPG(int quality = 75)
        {
            using (Image<Rgba32> image = ToImage())
            using (MemoryStream stream = new MemoryStream())
            {
                image.SaveAsJpeg(stream, new JpegEncoder { Quality = quality });
                return stream.ToArray();
            }
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        // What the last camera render into this texture left in it: its background colour.
        internal Color color = new Color(0f, 0f, 0f, 0f);

        public int antiAliasing { get; set; } = 1;

        /// <summary>
        /// depth is ignored because nothing is drawn into this texture; Unity would allocate a
        /// depth buffer with that many bits.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            pixelWidth = width;
            pixelHeight = height;
        }

        // Nothing is held on a graphics card here, so there is nothing to let go of.
        public void Release()
        {
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The pivot is dropped; Unity keeps it on the sprite as Sprite.pivot, in pixels.
            return new Sprite { texture = texture, rect = rect };
        }
    }
}
