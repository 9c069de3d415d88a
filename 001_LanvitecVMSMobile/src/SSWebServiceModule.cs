/*
 * Base for one named web-service call. A subclass builds its form fields and calls Init, and a
 * caller subscribes and calls Start. Init wraps an SSWebService for the subclass's Module path.
 * Start clears Status, raises OnStarted and runs the call. The reply sets Successful and Status,
 * then the subclass's Web_OnCompleted reads its own data, and one OnCompleted event reports either
 * outcome.
 */
using System;
using System.Collections.Specialized;

namespace Lanvitec.VMS.Mobile
{
    public abstract class SSWebServiceModule : SSBase
    {
        public delegate void Started();
        public delegate void Complete();

        public event Complete OnCompleted;
        public event Started OnStarted;

        private Lanvitec.Security.Encryption.AES.SSAES m_AES = new Lanvitec.Security.Encryption.AES.SSAES();

        private SSWebService m_Web;

        abstract protected String Module { get; }

        public String Status = "";
        public bool Successful = false;

        /// <summary>
        /// Must run before Start, because Start uses the service created here, and subclasses call
        /// it from their constructors.
        /// </summary>
        protected virtual void Init(NameValueCollection collection)
        {
            m_Web = new SSWebService(Module, collection);
            m_Web.OnCompleted += _Web_OnCompleted;
            m_Web.OnError += Web_OnError;
        }

        private void _ClearData()
        {
            Status = "";
            ClearData();
        }
        virtual protected void ClearData()
        {
        }
        public virtual void Start()
        {
            _ClearData();
            Web_OnStarted();
            m_Web.Start();
        }

        protected void Web_OnStarted()
        {
            if (OnStarted != null)
                OnStarted();
        }

        private void _Web_OnCompleted(SSXMLParser xml)
        {
            // If the parsed reply cannot supply these values, they stay as they were and
            // processing goes on.
            try
            {
                Successful = xml.IsSuccess;
                Status = xml.Description;
            }
            catch { }

            if (!Successful)
            {
                bool IsSessionError = false;
                String StrMessage = Status;
                // A case-insensitive match on "Invalid token" is treated as an expired session.
                if (String.Compare(Status, "Invalid token", true) == 0)
                {
                    IsSessionError = true;
                    StrMessage = "Session expired. Please login again.";
                }

                // The session path clears the stored credential, pops modal pages back to the
                // login page and shows an alert. It then returns without raising OnCompleted. If
                // navigation throws, it falls through to normal completion.
                if (IsSessionError)
                {
                    SSGlobal.ClearCredential();
                    try
                    {
                        SSNavigationPage.PopModalPageToPage(SSGlobal.MenuPage.Navigation, p => p is frmLogin);

                        Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Login", StrMessage, "OK");
                        return;
                    }
                    catch { }
                }
            }

            try
            {
                Web_OnCompleted(xml);
            }
            catch { }
            onCompleted();
        }
        abstract protected void Web_OnCompleted(SSXMLParser xml);

        /// <summary>
        /// Transport errors end in the same OnCompleted event, with Successful false and Status
        /// holding the message.
        /// </summary>
        private void Web_OnError(String ErrorMessage)
        {
            Successful = false;
            Status = ErrorMessage;

            onCompleted();
        }

        private void onCompleted()
        {
            if (OnCompleted != null)
                OnCompleted();
        }

        protected String Encrypt(String StrPlain, String StrPostfix)
        {
            return m_AES.Encrypt(StrPlain, SSSetting.SETTING_EncryptionKey, StrPostfix);
        }
    }
}
