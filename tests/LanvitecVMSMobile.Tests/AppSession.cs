using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using AndroidHost;
using Lanvitec.VMS.Mobile.Droid;
using Stubs.Server;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LanvitecVMSMobile.Tests
{
    /// <summary>
    /// Starts the server stand-in (fresh state each time) and the app from MainActivity on the
    /// stand-in Android host, and drives the page shown as a user would.
    /// </summary>
    public abstract class AppSession : IDisposable
    {
        private static readonly string s_Url = "http://127.0.0.1:" + FreePort();

        protected VMSServerHost Server;

        static AppSession()
        {
            // The app reads the server address once, so it is fixed for the whole test run.
            Environment.SetEnvironmentVariable("VMS_SERVER", s_Url);
            Environment.SetEnvironmentVariable("VMS_APP_DATA", Path.Combine(Path.GetTempPath(), "vms-tests-" + Guid.NewGuid().ToString("N")));
        }

        protected AppSession()
        {
            Server = VMSServer.Start(s_Url);
            Host.Output = null;
            Host.ClearAppData();
        }

        public void Dispose()
        {
            Server.Dispose();
        }

        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>A new start of the app: what a new process would not hold is cleared.</summary>
        protected static void StartApp()
        {
            Host.Start(typeof(MainActivity));
            Lanvitec.VMS.Mobile.SSGlobal.ClearCredential();
            WaitPage<Lanvitec.VMS.Mobile.frmLogin>();
        }

        protected static T WaitPage<T>() where T : Page
        {
            Assert.True(Host.RunUntil(() => Host.CurrentPage is T, 15000), "expected " + typeof(T).Name + " but " + Host.CurrentPage + " is shown");
            Host.RunUntilIdle();
            return (T)Host.CurrentPage;
        }

        /// <summary>The oldest unanswered alert, once it shows; it is answered with OK/accept.</summary>
        protected static HostAlert WaitAlert(bool accept = true)
        {
            Assert.True(Host.RunUntil(() => Host.PendingAlerts.Count > 0, 15000), "no alert on " + Host.CurrentPage);
            HostAlert alert = Host.PendingAlerts[0];
            alert.Answer(accept);
            Host.RunUntilIdle();
            return alert;
        }

        protected static void LogIn(string StrID, string StrPassword)
        {
            Host.Type("txtID", StrID);
            Host.Type("txtPassword", StrPassword);
            Host.Tap("cmdLogin");
        }

        /// <summary>Taps the button or tappable view on the page shown that carries this text.</summary>
        protected static void TapText(string StrText)
        {
            Host.Tap(Descendants(Host.CurrentPage).First(e =>
                (e is Button && ((Button)e).Text == StrText) || (e is Label && ((Label)e).Text == StrText)));
        }

        protected static IEnumerable<Element> Descendants(Element root)
        {
            foreach (Element child in ((IElementController)root).LogicalChildren)
            {
                yield return child;
                foreach (Element grandChild in Descendants(child))
                    yield return grandChild;
            }
        }
    }
}
