/*
 * Turns a MediaFile into a Base64 string by reading its whole stream into memory; a null file
 * gives an empty string.
 */
using System;
using Xamarin.Forms;

using Plugin.Media;
using Plugin.Media.Abstractions;

namespace Lanvitec.VMS.Mobile
{
    public class SSImaging
    {
        public static string GetStreamByMedia(MediaFile mediaFile)
        {
            if (mediaFile == null)
                return "";

            System.IO.Stream Reader = mediaFile.GetStream();
            Byte[] b = new byte[Reader.Length];
            Reader.Read(b, 0, (int)Reader.Length);

            return Convert.ToBase64String(b);
        }

    }
}
