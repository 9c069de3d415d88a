// Stand-in for Xam.Plugin.Media's platform implementation (not served here): a camera and a
// gallery that always give a small blank image.
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    /// <summary>
    /// Default IMedia: a camera is present, and every photo taken or picked is an 8x8 white PNG.
    /// </summary>
    public class BlankPhotoMedia : IMedia
    {
        /// <summary>
        /// An 8x8 white PNG (8-bit RGB), written once with zlib and hard-coded here.
        /// </summary>
        private static readonly byte[] s_BlankPng = new byte[]
        {
            0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0x00, 0x00, 0x00, 0x0D, 0x49, 0x48, 0x44, 0x52,
            0x00, 0x00, 0x00, 0x08, 0x00, 0x00, 0x00, 0x08, 0x08, 0x02, 0x00, 0x00, 0x00, 0x4B, 0x6D, 0x29,
            0xDC, 0x00, 0x00, 0x00, 0x0F, 0x49, 0x44, 0x41, 0x54, 0x78, 0xDA, 0x63, 0xF8, 0x8F, 0x03, 0x30,
            0x0C, 0x2D, 0x09, 0x00, 0xBA, 0x1E, 0xBF, 0x41, 0x89, 0xE8, 0xB6, 0xBB, 0x00, 0x00, 0x00, 0x00,
            0x49, 0x45, 0x4E, 0x44, 0xAE, 0x42, 0x60, 0x82
        };

        public Task<bool> Initialize()
        {
            return Task.FromResult(true);
        }

        public bool IsCameraAvailable
        {
            get { return true; }
        }

        public bool IsTakePhotoSupported
        {
            get { return true; }
        }

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            return Task.FromResult(BlankPhoto());
        }

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
        {
            return Task.FromResult(BlankPhoto());
        }

        private static MediaFile BlankPhoto()
        {
            // Not saved anywhere, so the file has no path.
            return new MediaFile(null, () => new MemoryStream(s_BlankPng, false));
        }
    }
}
