// Stand-in for Xam.Plugin.Media's option types (not served here): only the members this app
// calls.
namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Medium,
        Large,
        Full
    }

    public enum CameraDevice
    {
        Rear,
        Front
    }

    public class StoreCameraMediaOptions
    {
        public bool SaveToAlbum { get; set; }

        /// <summary>
        /// JPEG quality, 0 to 100.
        /// </summary>
        public int CompressionQuality { get; set; } = 100;

        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;

        /// <summary>
        /// Percentage of the full size, used with a custom photo size.
        /// </summary>
        public int CustomPhotoSize { get; set; } = 100;

        public CameraDevice DefaultCamera { get; set; } = CameraDevice.Rear;
    }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;

        /// <summary>
        /// JPEG quality, 0 to 100.
        /// </summary>
        public int CompressionQuality { get; set; } = 100;
    }
}
