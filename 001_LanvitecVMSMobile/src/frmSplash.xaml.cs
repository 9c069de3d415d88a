/*
 * Splash page that, once shown, runs a background thread to load resource lists through
 * SSGlobal.SSResource. The same thread then refreshes per-operator and per-bill-payee logo files
 * on disk, saves the bank list as a setting, fetches the current logo bytes, and finally closes
 * the page. Every UI change (progress text, error alert, closing) is posted to the main thread
 * with Device.BeginInvokeOnMainThread, because the worker runs off it. The constructor flag makes
 * every logo file download again regardless of its age.
 */
using System;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmSplash : SSContentPage
    {
        /// <summary>
        /// A new thread is created on every call to StartWorker, and OnAppearing calls it each time
        /// the page appears.
        /// </summary>
        private Thread m_ThreadWorker;
        /// <summary>
        /// When true, the 30-day age check on existing logo files is skipped, so every file is
        /// downloaded again.
        /// </summary>
        bool m_IsFourceDownload;
        public frmSplash(bool IsForce)
        {
            InitializeComponent();
            m_IsFourceDownload = IsForce;
            imgLogo.Source = SSSetting.LogoPath(SSGlobal.LogoCode);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            StartWorker();
        }

        protected override bool IsLoginPage { get { return true; } }

        public void StartWorker()
        {
            m_ThreadWorker = new Thread(LoadResource);
            m_ThreadWorker.Start();
        }

        private void LoadResource()
        {
            try
            {
                ShowMessage("Loading operator list..");
                SSGlobal.SSResource.LoadOperatorList();

                ShowMessage("Loading bill payee list..");
                SSGlobal.SSResource.LoadBillPayeeList();

                ShowMessage("Loading product rates..");
                SSGlobal.SSResource.LoadProductRate();

                ShowMessage("Loading bank list..");
                SSGlobal.SSResource.LoadBankInfo();

                ShowMessage("Loading logo list.. ");
                SSGlobal.SSResource.LoadLogoData();

                LoadResourceLogoDynamicOperator();
                LoadResourceLogoDynamicBillPayee();
                SaveBankInfo();

                LoadLogoData();
            }
            catch (Exception ex)
            {
                // An exception in any step skips the steps after it, and only its message is
                // shown. ThreadEnded below runs in both cases, so the page still closes.
                ShowError(ex.Message);
            }

            ThreadEnded();
        }

        private void LoadResourceLogoDynamicOperator()
        {
            SSOperatorResource oRes = new SSOperatorResource(OperatorType.Unknown);
            SSWebClient oWeb = new SSWebClient();
            for (int i = 0; i < oRes.LstOperator.Count; i++)
            {
                SSOperator oOp = oRes.LstOperator[i];
                // The local file name uses the lowercased code, but the URL below uses the code as
                // given. For example, code "ABC" downloads /text/logodata/ABC.data into the
                // location built for "abc".
                string StrFile = SSSetting.GetFileLocation(oOp.Code.ToLower(), ".data");
                try
                {
                    DateTime TimeFile = DateTime.MinValue;

                    if (System.IO.File.Exists(StrFile) && (m_IsFourceDownload == false))
                    {
                        TimeFile = System.IO.File.GetLastWriteTime(StrFile);
                        // A file last written 29.5 days ago is kept and skipped, while one 30 or
                        // more days old is downloaded again. Skipped entries show no progress
                        // message.
                        if (DateTime.Now.Subtract(TimeFile).TotalDays < 30) continue;
                    }

                    ShowMessage("Loading operator logo : " + (i + 1).ToString() + " / " + oRes.LstOperator.Count.ToString());

                    string StrURL = SSSetting.SETTING_WS_HOST + "/text/logodata/" + oOp.Code + ".data";
                    oWeb.DownloadFile(StrURL, StrFile);
                }
                catch (Exception)
                {
                    // Any failure leaves an empty file at the path, replacing an existing one.
                    // Because its write time is now, it will not be retried for 30 days unless the
                    // force flag is set.
                    CreateFile(StrFile);
                }
            }
        }

        /// <summary>
        /// Uses the same cache rule, file naming and URL pattern as the operator loop, applied to
        /// the bill payee list.
        /// </summary>
        private void LoadResourceLogoDynamicBillPayee()
        {
            SSBillPayeeResource oRes = new SSBillPayeeResource();
            SSWebClient oWeb = new SSWebClient();
            for (int i = 0; i < oRes.LstPayee.Count; i++)
            {
                SSBillPayee oOp = oRes.LstPayee[i];
                string StrFile = SSSetting.GetFileLocation(oOp.Code.ToLower(), ".data");
                try
                {
                    DateTime TimeFile = DateTime.MinValue;

                    if (System.IO.File.Exists(StrFile) && (m_IsFourceDownload == false))
                    {
                        TimeFile = System.IO.File.GetLastWriteTime(StrFile);
                        if (DateTime.Now.Subtract(TimeFile).TotalDays < 30) continue;
                    }
                    ShowMessage("Loading bill payee logo : " + (i + 1).ToString() + " / " + oRes.LstPayee.Count.ToString());

                    string StrURL = SSSetting.SETTING_WS_HOST + "/text/logodata/" + oOp.Code + ".data";
                    oWeb.DownloadFile(StrURL, StrFile);
                }
                catch (Exception)
                {
                    CreateFile(StrFile);
                }
            }
        }

        private void SaveBankInfo()
        {
            // Saves the bank list JSON, loaded earlier by LoadBankInfo, under the bank-info
            // setting key.
            SSSetting.SaveSetting(SSSetting.SETTING_BANKINFO, SSGlobal.SSResource.BankListJSON);
        }

        private void LoadLogoData()
        {
            try
            {
                SSWebClient oWeb = new SSWebClient();
                // The bytes are kept in memory only. If the download fails, the assignment never
                // happens and the property keeps its previous value.
                SSGlobal.SSResource.LogoPandaByte = oWeb.DownloadData(SSSetting.SETTING_WS_HOST + "/text/logodata/" + SSGlobal.LogoCode + ".data");
            }
            catch
            {
            }
        }

        private void CreateFile(string StrFilename)
        {
            try
            {
                // Disposing right away releases the handle, leaving a zero-length file.
                System.IO.File.Create(StrFilename).Dispose();
            }
            catch
            {
            }
        }

        private void ShowMessage(string StrMessage)
        {
            try
            {
                // Label text must be set on the UI thread. The action runs later, so the worker
                // may already have moved on when the text appears.
                Device.BeginInvokeOnMainThread(() =>
                {
                    lblProgress.Text = StrMessage;
                });
            }
            catch
            {
            }
        }

        private void ShowError(string StrMessage)
        {
            try
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // The alert's task is not awaited, so the worker goes straight on to
                    // ThreadEnded.
                    DisplayAlert("Update", StrMessage, LanguageController.OK);
                });
            }
            catch
            {
            }
        }

        private void ThreadEnded()
        {
            try
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    CloseMe();
                });
            }
            catch
            {
            }
        }

        private void CloseMe()
        {
            try
            {
                // Tries a modal pop, then a normal pop. Neither task is awaited, so these catches
                // only cover exceptions thrown synchronously by the calls.
                Navigation.PopModalAsync();
            }
            catch
            {
            }
            try
            {
                Navigation.PopAsync();
            }
            catch
            {
            }
        }
    }
}
