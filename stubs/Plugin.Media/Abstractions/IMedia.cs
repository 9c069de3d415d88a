// Stand-in for Xam.Plugin.Media's IMedia (not served here): only the members this app calls.
using System.Threading.Tasks;

namespace Plugin.Media.Abstractions
{
    public interface IMedia
    {
        Task<bool> Initialize();

        bool IsCameraAvailable { get; }

        bool IsTakePhotoSupported { get; }

        /// <summary>
        /// Gives null when the user cancels.
        /// </summary>
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);

        /// <summary>
        /// Gives null when the user cancels.
        /// </summary>
        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);
    }
}
