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
        /// Each read returns a new source. The source's factory opens a new stream on every
        /// call.
        /// </summary>
        public ImageSource Image { get {
                return ImageSource.FromStream(() => { return GetStream(); });
            } }
        public Stream GetStream() { return MediaFile.GetStream(); }
    }
}
