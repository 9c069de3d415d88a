// Stand-in for Xam.Plugin.Media's CrossMedia (not served here): only the members this app calls.
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    /// <summary>
    /// Entry point to the camera and the photo gallery. The camera is a device, so a host can
    /// plug in its own implementation by setting Current; until then Current is a BlankPhotoMedia.
    /// </summary>
    public static class CrossMedia
    {
        private static IMedia s_Current;

        public static IMedia Current
        {
            get
            {
                if (s_Current == null)
                {
                    s_Current = new BlankPhotoMedia();
                }
                return s_Current;
            }
            set
            {
                s_Current = value;
            }
        }
    }
}
