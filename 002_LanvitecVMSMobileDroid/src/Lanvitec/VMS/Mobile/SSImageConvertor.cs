using System;
using System.Collections;
using System.Linq;
using System.IO;
using Android.Graphics;
#if __ANDROID__
using static Android.Graphics.Bitmap;
#endif
#if __IOS__
using UIKit;
#endif

namespace Lanvitec.VMS.Mobile
{
	public class SSImageConvertor
	{
        public MemoryStream GetPrinterImage(MemoryStream StreamBitmap,int IntPaddingLeft)
        {
            IntPaddingLeft = IntPaddingLeft - (IntPaddingLeft % 8);

            BitmapData BMPData =  GetBitmapData(StreamBitmap);

            BitArray Dots = BMPData.Dots;

            byte[] Width = BitConverter.GetBytes(BMPData.Width + IntPaddingLeft);
            int Offset = 0;

            MemoryStream Result = new MemoryStream();

            BinaryWriter Bw = new BinaryWriter(Result);
            // init printer
            Bw.Write((char)0x1B);
            Bw.Write('@');
            Bw.Write((char)0x1B);
            Bw.Write('3');

            Bw.Write((byte)24);

            while(Offset < BMPData.Height)
            {
                Bw.Write((char)27);
                Bw.Write('*');
                Bw.Write((byte)33);
                Bw.Write(Width[0]);
                Bw.Write(Width[1]);
                for (int ipx = 0; ipx < (IntPaddingLeft * 3); ipx++)
                {
                    Bw.Write((byte)0);
                }
                for (int x = 0; x < BMPData.Width; ++x)
                {
                    // Remember, 24 dots = 24 bits = 3 bytes.
                    // The 'k' variable keeps track of which of those
                    //  three bytes that we're currently scribbling into.
                    for (int k = 0; k < 3; ++k)
                    {
                        byte Slice = 0;

                        // A byte is 8 bits.  The 'b' variable keeps track
                        // of which bit in the byte we're recording.
                        for (int b = 0; b < 8; ++b)
                        {
                            // Calculate the y position that we're currently
                            // trying to draw.  We take our offset, divide it
                            // by 8 so we're talking about the y offset in terms
                            // of bytes, add our current 'k' byte offset to it,
                            // multiply by 8 to get it in terms of bits again, and
                            // add our bit offset to it.

                            int iOffset = ((Offset / 8) + k) * 8 + b;
                            // Calculate the location of the pixel we want in the bit array.
                            // It'll be at (y * width) + x.

                            int i = (iOffset * BMPData.Width) + x;

                            // If the image is shorter than 24 dots, pad with zero.
                            bool v = false;
                            if (i < Dots.Length)
                            {
                                // Finally, store our bit into the byte that we're currently
                                // scribbling into.  Our current 'b' is actually the exact
                                // opposite from where it exists in the byte, so store it
                                // in reverse.
                                v = Dots[i];
                            }
                            Slice |= (byte)((v ? 1 : 0) << (7 - b));
                        }

                        // Phew!  Write the damn byte to the buffer
                        Bw.Write(Slice);
                    }
                }
                Offset += 24;
                Bw.Write('\n');
            }

            Bw.Flush();

            return Result;
        }

        public MemoryStream GetPrinterImageGS(MemoryStream StreamBitmap)
        {

            BitmapData BMPData = GetBitmapData(StreamBitmap);
            BitArray Dots = BMPData.Dots;
            MemoryStream Result = new MemoryStream();
            BinaryWriter Bw = new BinaryWriter(Result);

            // black and white bitmap

            Bw.Write((char)0x1B);
            Bw.Write((char)0x40);
            Bw.Write((char)0x1B);
            Bw.Write((byte)(51));
            Bw.Write((byte)(1));

            // xL xH
            double xl = Math.Ceiling((BMPData.Width % 2048) / 8.0); 
            int xh = BMPData.Width / 2048;
            double yl = Math.Ceiling((BMPData.Height % 256.0));
            int yh = BMPData.Height / 256;


            Bw.Write((char)(0x1D));
            Bw.Write('v');
            Bw.Write('0');
            Bw.Write((byte)(0));
            Bw.Write((byte)(xl));
            Bw.Write((byte)(xh));
            Bw.Write((byte)(yl));
            Bw.Write((byte)(yh));

            for (int i = 0; i < BMPData.Height; ++i)
            {
                for (int k = 0; k < BMPData.Width; k += 8)
                {
                    byte Slice = 0;
                    for (int j = 0; j < 8; ++j)
                    {
                        int x = k + j;
                        int iOffset = i * BMPData.Width + x;
                        bool b = false;
                        if (x < BMPData.Width)
                        {
                            b = Dots[iOffset];
                        }
                        Slice |= (byte)((b ? 1 : 0) << (7 - j));
                    }
                    Bw.Write(Slice);
                }
            }

            Bw.Flush();

            return Result;
        }

        public BitmapData GetBitmapData(MemoryStream stream)
        {
            using (Bitmap bmp = BitmapFactory.DecodeStream(stream))
            {
                const int threshold = 127;
                int index = 0;
                double multiplier = 1;

                int IntHeight = (int)(bmp.Height * multiplier);
                int IntWidth = (int)(bmp.Width * multiplier);
                int IntDPointCount = IntWidth * IntHeight;

                BitArray DotsArray = new BitArray(IntDPointCount);

                for (int y = 0; y < IntHeight; ++y)
                {
                    for (int x = 0; x < IntWidth; ++x)
                    {
                        int FillX = (int)(x / multiplier);
                        int FillY = (int)(y / multiplier);
                        Color color = GetColorByInteger(bmp.GetPixel(FillX, FillY));
                        int luminance = (int)(color.R * 0.3 + color.G * 0.59 + color.B * 0.11);
                        DotsArray[index] = (luminance < threshold);
                        index++;
                    }
                }

                return new BitmapData()
                {
                    Dots = DotsArray,
                    Height = (int)(bmp.Height * multiplier),
                    Width = (int)(bmp.Width * multiplier)

                };
            }
        }

        private Color GetColorByInteger(int IntColor)
        {
            int red = (IntColor >> 24) & 0xFF;
            int green = (IntColor >> 16) & 0xFF;
            int blue = (IntColor >> 8) & 0xFF;
            int alpha = IntColor & 0xFF;
            return Color.Argb(red, green, blue,alpha);
        }

        public class BitmapData
        {
            public BitArray Dots { get; set; }
            public int Height { get; set; }
            public int Width { get; set; }
        }
    }
}
