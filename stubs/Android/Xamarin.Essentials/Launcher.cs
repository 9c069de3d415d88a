// Stand-in for Xamarin.Essentials' Android Launcher and its file types (FileBase, ReadOnlyFile,
// OpenFileRequest): no other app is here, so the address or file is printed and recorded
// (AndroidHost.Host.Opened).
using System;
using System.Threading.Tasks;
using AndroidHost;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        public static Task OpenAsync(string uri)
        {
            if (string.IsNullOrWhiteSpace(uri))
            {
                throw new ArgumentNullException("uri");
            }
            return OpenAsync(new Uri(uri));
        }

        public static Task OpenAsync(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }
            // Only records the address on the host, whereas Xamarin.Essentials on Android starts
            // an activity to open it.
            Host.RecordOpen(uri.OriginalString);
            return Task.CompletedTask;
        }

        public static Task OpenAsync(OpenFileRequest request)
        {
            // Only records the path and title; Xamarin.Essentials hands the file to another app
            // instead.
            Host.RecordOpen("file " + request.File.FullPath + (request.Title == null ? "" : " (" + request.Title + ")"));
            return Task.CompletedTask;
        }
    }

    public class FileBase
    {
        public FileBase(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; set; }
    }

    public class ReadOnlyFile : FileBase
    {
        public ReadOnlyFile(string fullPath) : base(fullPath)
        {
        }
    }

    public class OpenFileRequest
    {
        public OpenFileRequest(string title, ReadOnlyFile file)
        {
            Title = title;
            File = file;
        }

        public string Title { get; set; }

        public ReadOnlyFile File { get; set; }
    }
}
