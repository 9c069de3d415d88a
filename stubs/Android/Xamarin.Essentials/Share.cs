// Stand-in for Xamarin.Essentials' Android Share and Clipboard: the share sheet is printed and
// recorded (AndroidHost.Host.Shared); the clipboard is the host's one (Host.ClipboardText).
using System.Threading.Tasks;
using AndroidHost;

namespace Xamarin.Essentials
{
    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request)
        {
            Host.RecordShare(request.Text ?? request.Uri);
            return Task.CompletedTask;
        }
    }

    public class ShareRequestBase
    {
        public string Title { get; set; }
    }

    public class ShareTextRequest : ShareRequestBase
    {
        public string Text { get; set; }

        public string Uri { get; set; }
    }

    public static class Clipboard
    {
        public static Task SetTextAsync(string text)
        {
            Host.SetClipboard(text);
            return Task.CompletedTask;
        }
    }
}
