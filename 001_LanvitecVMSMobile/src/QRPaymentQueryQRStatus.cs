/*
 * Wraps one SSWebServiceSubmitGetQRStatus request for a payment reference and passes its started
 * and completed notifications on through this class's own events.
 */
using System;

namespace Lanvitec.VMS.Mobile
{
    public class QRPaymentQueryQRStatus
    {
        /// <summary>
        /// Replaced on each GetQRStatus call, so it holds the latest request.
        /// </summary>
        public SSWebServiceSubmitGetQRStatus QRStatus;
        public event QRStatusCompleted OnCompleted;
        public event QRStatusCompleted OnStarted;
        public void GetQRStatus(String StrReference)
        {

            QRStatus = new SSWebServiceSubmitGetQRStatus(StrReference);

            // Handlers are attached before Start so no notification is missed.
            QRStatus.OnCompleted += new SSWebServiceModule.Complete(QRStatus_OnCompleted);
            QRStatus.OnStarted += new SSWebServiceModule.Started(QRStatus_OnStarted);
            QRStatus.Start();

        }

        private void QRStatus_OnStarted()
        {
            if (OnStarted != null) OnStarted();
        }

        private void QRStatus_OnCompleted()
        {
            if (OnCompleted != null) OnCompleted();
        }
    }
}
