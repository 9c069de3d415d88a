/*
 * Runs one web-service call on a background thread. The constructor stores the module path and
 * form fields and prepares a thread. Start launches that thread, and CallWebService sends the
 * fields, decodes the reply as UTF-8 and parses it. Both the parsed result and any exception
 * message are handed back on the main UI thread, so handlers may update the UI.
 */
using System;
using System.Collections.Specialized;
using System.Text;
using System.Threading;
using Xamarin.Forms;

namespace Lanvitec.VMS.Mobile
{
    public class SSWebService : SSBase
    {
        private string m_StrHost = SSSetting.SETTING_WS_HOST;

        private String StrModule { get; set; }
        private NameValueCollection LstCollection { get; set; }
        /// <summary>
        /// Full endpoint, for example the host setting followed by
        /// "/function/insurance/insurance.asmx/CancelRequestOrder".
        /// </summary>
        private String StrWebserviceFunction
        {
            get
            {
                return m_StrHost + StrModule;
            }
        }

        public delegate void WebServiceCompleted(SSXMLParser xml);
        public delegate void WebServiceError(String ErrorMessage);
        public delegate void WebServiceStarted();

        public event WebServiceCompleted OnCompleted;

        private Thread m_Thread;
        private ThreadStart m_ThreadStart;
        public SSWebService(String module, NameValueCollection collection)
        {
            StrModule = module;
            LstCollection = collection;

            Init();
        }

        private void Init()
        {
            // The thread is built once here, so Start can be called only once per instance,
            // because a started Thread cannot be restarted.
            m_ThreadStart = new ThreadStart(CallWebService);
            m_Thread = new Thread(m_ThreadStart);
        }
        public void Start()
        {
            m_Thread.Start();
        }

        private void CallWebService()
        {
            try
            {
                SSWebClient client = new SSWebClient();
                byte[] ret = client.UploadValues(StrWebserviceFunction, LstCollection);

                string StrRespose = Encoding.UTF8.GetString(ret);

                SSXMLParser x = ParseResponse(StrRespose);
                OnWebServiceCallCompleted(x);
            }
            catch(Exception e)
            {
                // Network, decoding and parse failures all end here, and only the exception
                // message is passed on.
                OnWebServiceCallError(e.Message);
            }
        }

        private SSXMLParser ParseResponse(string StrData)
        {
            SSXMLParser ret = new SSXMLParser(StrData);
            ret.ParseIt();

            return ret;
        }

        protected virtual void OnWebServiceCallCompleted(SSXMLParser xml)
        {
            // With no subscriber, the parsed result is dropped.
            if (OnCompleted == null)
                return;

            Device.BeginInvokeOnMainThread(() =>
            {
                OnCompleted(xml);
            });
        }

        protected virtual void OnWebServiceCallError(String ErrorMessage)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                _OnError(ErrorMessage);
            });
        }
    }
}
