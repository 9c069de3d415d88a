using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using AndroidHost;
using Lanvitec.VMS.Mobile;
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
            Host.Output = null;
            Host.ClearAppData();
            Server = VMSServer.Start(s_Url);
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
            SSGlobal.ClearCredential();
            WaitPage<frmLogin>();
        }

        /// <summary>Logs in and waits until the menu shows with the splash's product lists loaded and closed.</summary>
        protected static frmMenu2021 OpenMenu(string StrID = "D1001", string StrPassword = "pass1234")
        {
            StartApp();
            LogIn(StrID, StrPassword);
            frmMenu2021 menu = WaitPage<frmMenu2021>();
            Assert.True(Host.RunUntil(() => Host.CurrentPage == menu && SSGlobal.SSResource.OperatorJSON.Length > 0, 15000));
            Host.RunUntilIdle();
            return menu;
        }

        /// <summary>Saves the stand-in's paired printer as frmBluetooth saves the one tapped (same keys), with a fresh printer file.</summary>
        protected static void SavePrinter()
        {
            Host.PrinterFile = Path.Combine(Path.GetTempPath(), "vms-printer-" + Guid.NewGuid().ToString("N") + ".bin");
            SSSetting.SaveSetting(SSSetting.SETTING_SELECTED_BLUETOOTH_DEVICE, Host.PrinterName);
            SSSetting.SaveSetting(SSSetting.SETTING_SELECTED_BLUETOOTH_DEVICE_ID, Host.PrinterAddress);
        }

        protected static T WaitPage<T>() where T : Page
        {
            // A page may open another on its first appearance (the menus open the splash): T is
            // waited for again until it is still shown once the app is idle.
            do
            {
                Assert.True(Host.RunUntil(() => Host.CurrentPage is T, 15000), "expected " + typeof(T).Name + " but " + Host.CurrentPage + " is shown");
                Host.RunUntilIdle();
            }
            while (!(Host.CurrentPage is T));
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

        /// <summary>The oldest unanswered alert, action sheet or prompt, once it shows; it is answered with this button or text.</summary>
        protected static HostAlert WaitAlert(string StrAnswer)
        {
            Assert.True(Host.RunUntil(() => Host.PendingAlerts.Count > 0, 15000), "no dialog on " + Host.CurrentPage);
            HostAlert alert = Host.PendingAlerts[0];
            alert.Answer(StrAnswer);
            Host.RunUntilIdle();
            return alert;
        }

        protected static void LogIn(string StrID, string StrPassword)
        {
            Host.Type("txtID", StrID);
            Host.Type("txtPassword", StrPassword);
            Host.Tap("cmdLogin");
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
