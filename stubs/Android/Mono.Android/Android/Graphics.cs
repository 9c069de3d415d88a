// Stand-in for Mono.Android's Android.Graphics (Color, Bitmap, BitmapFactory) and
// Android.Graphics.Drawables: bitmaps hold real ARGB pixels; PNG and JPEG go through
// StbImageSharp (read) and StbImageWriteSharp (write).
using System.IO;

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int argb)
        {
            A = (byte)((argb >> 24) & 0xFF);
            R = (byte)((argb >> 16) & 0xFF);
            G = (byte)((argb >> 8) & 0xFF);
            B = (byte)(argb & 0xFF);
        }

        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color Transparent
        {
            get { return new Color(0); }
        }

        public static Color Black
        {
            get { return Argb(255, 0, 0, 0); }
        }

        public static Color White
        {
            get { return Argb(255, 255, 255, 255); }
        }

        public static Color Argb(int alpha, int red, int green, int blue)
        {
            return new Color(((alpha & 0xFF) << 24) | ((red & 0xFF) << 16) | ((green & 0xFF) << 8) | (blue & 0xFF));
        }

        public int ToArgb()
        {
            return (A << 24) | (R << 16) | (G << 8) | B;
        }

        public override string ToString()
        {
            return "#" + ToArgb().ToString("X8");
        }
    }

    public sealed class Bitmap : Java.Lang.Object
    {
        public sealed class Config
        {
            public static readonly Config Argb8888 = new Config();

            private Config()
            {
            }
        }

        public sealed class CompressFormat
        {
            public static readonly CompressFormat Png = new CompressFormat();
            public static readonly CompressFormat Jpeg = new CompressFormat();

            private CompressFormat()
            {
            }
        }

        private readonly int[] m_Pixels;

        private Bitmap(int width, int height)
        {
            Width = width;
            Height = height;
            m_Pixels = new int[width * height];
        }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public static Bitmap CreateBitmap(int width, int height, Config config)
        {
            return new Bitmap(width, height);
        }

        /// <summary>
        /// The colour as 0xAARRGGBB.
        /// </summary>
        public int GetPixel(int x, int y)
        {
            // There is no bounds check beyond the array's own, here and in SetPixel: an x past
            // Width reaches into the next row, and only an index outside all the pixels throws.
            // Android instead throws IllegalArgumentException when x or y lies outside the bitmap.
            return m_Pixels[y * Width + x];
        }

        public void SetPixel(int x, int y, int color)
        {
            m_Pixels[y * Width + x] = color;
        }

        /// <summary>
        /// Quality is not checked against 0–100, and the method always returns true. Android throws
        /// for a quality outside that range and returns false when compression fails.
        /// </summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            byte[] Rgba = new byte[Width * Height * 4];
            for (int i = 0; i < m_Pixels.Length; i++)
            {
                int Pixel = m_Pixels[i];
                Rgba[i * 4] = (byte)(Pixel >> 16);
                Rgba[i * 4 + 1] = (byte)(Pixel >> 8);
                Rgba[i * 4 + 2] = (byte)Pixel;
                Rgba[i * 4 + 3] = (byte)(Pixel >> 24);
            }
            StbImageWriteSharp.ImageWriter Writer = new StbImageWriteSharp.ImageWriter();
            if (format == CompressFormat.Jpeg)
            {
                Writer.WriteJpg(Rgba, Width, Height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream, quality);
            }
            else
            {
                Writer.WritePng(Rgba, Width, Height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
            }
            return true;
        }

        internal static Bitmap FromRgba(byte[] rgba, int width, int height)
        {
            Bitmap Result = new Bitmap(width, height);
            for (int i = 0; i < Result.m_Pixels.Length; i++)
            {
                Result.m_Pixels[i] = (rgba[i * 4 + 3] << 24) | (rgba[i * 4] << 16) | (rgba[i * 4 + 1] << 8) | rgba[i * 4 + 2];
            }
            return Result;
        }
    }

    public static class BitmapFactory
    {
        /// <summary>
        /// Null when the stream holds no image it can read, as on Android.
        /// </summary>
        public static Bitmap DecodeStream(Stream stream)
        {
            try
            {
                StbImageSharp.ImageResult Image = StbImageSharp.ImageResult.FromStream(stream, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                return Bitmap.FromRgba(Image.Data, Image.Width, Image.Height);
            }
            catch
            {
                return null;
            }
        }
    }
}

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Android.Graphics.Color color)
        {
            Color = color;
        }

        public Android.Graphics.Color Color { get; private set; }
    }
}
