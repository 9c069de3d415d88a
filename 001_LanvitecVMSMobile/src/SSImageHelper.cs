/*
 * Base64-encodes a media file by reading its stream into a buffer sized to the stream length; a
 * null file returns an empty string.
 */
using System;
using System.IO;
using Plugin.Media.Abstractions;


namespace Lanvitec.VMS.Mobile
{
    public class SSImageHelper
    {
        public static string GetStreamByMedia(SSMediaFile mediaFile)
        {
            if (mediaFile == null) return "";

            Stream stream = mediaFile.GetStream();
            byte[] bytes = new byte[stream.Length];
            stream.Read(bytes, 0, bytes.Length);

            return Convert.ToBase64String(bytes);
        }
    }
}
