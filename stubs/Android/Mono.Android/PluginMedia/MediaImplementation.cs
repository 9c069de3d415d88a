// Stand-in for Xam.Plugin.Media's Android side (MediaImplementation, what CrossMedia.Current is
// on a phone): the camera and the gallery give a small blank photo, a white 64x48 JPEG saved in
// the temp folder. The Host sets it as CrossMedia.Current when it starts the app.
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Graphics;
using AndroidHost;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public class MediaImplementation : IMedia
    {
        public bool IsCameraAvailable
        {
            get { return true; }
        }

        public bool IsTakePhotoSupported
        {
            get { return true; }
        }

        public Task<bool> Initialize()
        {
            return Task.FromResult(true);
        }

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            return Task.FromResult(BlankPhoto("camera", options == null ? 100 : options.CompressionQuality));
        }

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
        {
            return Task.FromResult(BlankPhoto("gallery", options == null ? 100 : options.CompressionQuality));
        }

        private static MediaFile BlankPhoto(string source, int quality)
        {
            Bitmap Photo = Bitmap.CreateBitmap(64, 48, Bitmap.Config.Argb8888);
            int White = Color.White.ToArgb();
            for (int y = 0; y < Photo.Height; y++)
            {
                for (int x = 0; x < Photo.Width; x++)
                {
                    Photo.SetPixel(x, y, White);
                }
            }
            string PhotoPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "IMG_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".jpg");
            using (FileStream File = new FileStream(PhotoPath, FileMode.Create))
            {
                Photo.Compress(Bitmap.CompressFormat.Jpeg, quality, File);
            }
            Host.Print("[" + source + "] photo " + PhotoPath);
            return new MediaFile(PhotoPath, () => new FileStream(PhotoPath, FileMode.Open, FileAccess.Read));
        }
    }
}
