/*
 * Callback contract that an object implements to be notified once a document has printed.
 */
using Xamarin.Essentials;

namespace Lanvitec.VMS.Mobile
{
    public interface VMSInterfacePrinterDelegate
    {
        void DocumentPrinted();
    }
}
