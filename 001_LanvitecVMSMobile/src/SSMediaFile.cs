using Plugin.Media.Abstractions;
using System.IO;
using Xamarin.Forms;

namespace Lanvitec.VMS.Mobile
{
    public class SSMediaFile
    {
        public MediaFile MediaFile;
        public SSMediaFile(MediaFile media) { MediaFile = media; }
        /// <summary>
        /// Each read opens a new stream. The source's factory returns that same stream on every
        /// call.
        /// </summary>
        public ImageSource Image { get {
                Stream io = GetStream();
                return ImageSource.FromStream(() => { return io; });
            } }
        public Stream GetStream() { return MediaFile.GetStream(); }
    }
}
