/*
 * Contract for printing a VMSReceiptBase; the call returns no status to its caller.
 */
using Lanvitec;

namespace Lanvitec.VMS.Mobile
{
    public interface VMSInterfacePrintReceipt
    {
        void PrintReceipt(VMSReceiptBase receipt);
    }
}
