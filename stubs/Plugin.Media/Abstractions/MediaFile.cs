// Stand-in for Xam.Plugin.Media's MediaFile (not served here): only the members this app calls.
using System;
using System.IO;

namespace Plugin.Media.Abstractions
{
    /// <summary>
    /// A photo taken or picked. Each GetStream call opens a new stream on it.
    /// </summary>
    public class MediaFile
    {
        private readonly Func<Stream> m_StreamGetter;

        public MediaFile(string path, Func<Stream> streamGetter)
        {
            if (streamGetter == null)
            {
                throw new ArgumentNullException("streamGetter");
            }
            Path = path;
            m_StreamGetter = streamGetter;
        }

        /// <summary>
        /// Where the photo is stored, or null if it is not stored as a file.
        /// </summary>
        public string Path { get; private set; }

        public Stream GetStream()
        {
            return m_StreamGetter();
        }
    }
}
