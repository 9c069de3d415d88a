using Lanvitec;
using System.Json;
using Xamarin.Essentials;

namespace Lanvitec.VMS.Mobile
{
    public enum ToastDelay
    {
        Long,
        Short
    }
     
    /// <summary>
    /// Platform notice service; the delay picks how long the message stays visible.
    /// </summary>
    public interface SSInterfaceToast
    {
        void Notify(string StrTest, ToastDelay delay);
    }

    public enum LanguageType
    {
        English,
        Chinese
    }

    public interface SSInterfaceClipboard
    {
        void CopyToClipboard(string StrText);
    }

    /// <summary>
    /// Platform progress dialog; Show puts up the given text and Hide dismisses it.
    /// </summary>
    public interface VMSInterfaceProgressDialog
    {
        void Show(string StrText);

        void Hide();
    }
}
