// Stand-in for ZXing.Net.Mobile's Android BarcodeWriter and BitmapRenderer: ZXing.Net encodes,
// and the renderer paints the matrix into an Android Bitmap (black on white).
using Android.Graphics;
using ZXing.Common;
using ZXing.Rendering;

namespace ZXing.Mobile
{
    public class BarcodeWriter : ZXing.BarcodeWriter<Bitmap>
    {
        public BarcodeWriter()
        {
            Renderer = new BitmapRenderer();
        }
    }

    public class BitmapRenderer : IBarcodeRenderer<Bitmap>
    {
        public Bitmap Render(BitMatrix matrix, BarcodeFormat format, string content)
        {
            return Render(matrix, format, content, null);
        }

        public Bitmap Render(BitMatrix matrix, BarcodeFormat format, string content, EncodingOptions options)
        {
            int Black = Color.Black.ToArgb();
            int White = Color.White.ToArgb();
            Bitmap Result = Bitmap.CreateBitmap(matrix.Width, matrix.Height, Bitmap.Config.Argb8888);
            for (int y = 0; y < matrix.Height; y++)
            {
                for (int x = 0; x < matrix.Width; x++)
                {
                    Result.SetPixel(x, y, matrix[x, y] ? Black : White);
                }
            }
            return Result;
        }
    }
}
