/*
 * Declares a parameterless callback to be invoked when a QR status completes.
 */
namespace Lanvitec.VMS.Mobile
{
    public delegate void QRStatusCompleted();

}
