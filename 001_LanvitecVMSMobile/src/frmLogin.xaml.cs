/*
 * Runs the login screen. On first appearance it restores the saved user ID, logo, support details
 * and any remembered password from settings, then starts background threads that load bank details
 * and advertisements. A login tap checks the input and starts an SSWebServiceLogon. Its completion
 * handler stores the returned session data and goes to the menu, a 2FA introduction or the PIN
 * page, based on Required2Factor. On wide screens the advertisements scroll by themselves in a
 * loop. ScrollAdvertisement and ScrollAdvertisementY call each other, and the loop pauses while
 * the user is dragging the view.
 */
using Lanvitec.VMS.Mobile.Helper;
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmLogin : SSContentPage
    {
        /// <summary>
        /// Builds the full path by joining the platform's MyDocuments special folder with
        /// FILE_CREDENTIAL.
        /// </summary>
        private string GetCredentialFileLocation
        {
            get
            {
                // Always save and read from phone
                return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), FILE_CREDENTIAL);
            }
        }

        private string FILE_CREDENTIAL = "savecredential.txt";

        /// <summary>
        /// Kept as a field so that OnAppearing can read IsValidated after this modal page is
        /// closed. Logon_OnCompleted pushes this same instance.
        /// </summary>
        frm2FactorValidatePin m_frmValidate = new frm2FactorValidatePin();


        /// <summary>
        /// Set at the end of Init. ValidateInput refuses to log in until then.
        /// </summary>
        private bool m_IsReady = false;
        private bool m_IsHelpClickedInit = false;
        /// <summary>
        /// Held in a field because Logon_OnCompleted reads the results from this object.
        /// </summary>
        SSWebServiceLogon logon;

        public frmLogin()
        {
            InitializeComponent();
            // Sets up ServicePointManager before the page makes any web request.
            SetDNSSetting();

            SSGlobal.MenuPage = this;
        }

        protected override bool IsLoginPage
        {
            get
            {
                return true;
            }
        }

        protected override bool IsModalPage
        {
            get
            {
                return true;
            }
        }

        protected override bool IsTopPaddingRequiredPage
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Runs on every appearance, including the return from the PIN page. A validated PIN leads
        /// straight to frmMenu.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Check if have validate 2FA pin, proceed login

            if (m_frmValidate.IsValidated)
            {
                frmMenu objNext = new frmMenu();
                PushToMenu(objNext);
            }

            // A new instance replaces the old one so that a PIN validated earlier cannot trigger
            // navigation again on a later appearance.
            m_frmValidate = new frm2FactorValidatePin();
            CheckBiometric();
        }

        protected override void OnAppearingOnce()
        {
            // Raises the limit on concurrent connections per host before Init starts the parallel
            // background loads.
            ServicePointManager.DefaultConnectionLimit = 200;

            base.OnAppearingOnce();
            Init();
        }

        protected override void InitIOS()
        {
            pnlLanguage.Margin = new Thickness(0, 10, 0, 0);
        }


        /// <summary>
        /// Saves the choice under the enum name. ReadLanguageSetting then reads it back, updates
        /// the highlight and rebinds the page texts.
        /// </summary>
        void English_Clicked(System.Object sender, System.EventArgs e)
        {

            SSLanguageController.SelectedLanguage = LanguageType.English;

            SSSetting.SaveSetting(SSSetting.SETTING_LANGUAGE, LanguageType.English.ToString());

            ReadLanguageSetting();

        }

        void Chinese_Clicked(System.Object sender, System.EventArgs e)
        {

            SSLanguageController.SelectedLanguage = LanguageType.Chinese;

            SSSetting.SaveSetting(SSSetting.SETTING_LANGUAGE, LanguageType.Chinese.ToString());

            ReadLanguageSetting();
        }

        /// <summary>
        /// The user ID is trimmed but the password is not. The ID is saved before the logon starts,
        /// so it is kept even if the logon fails. The handlers are attached before Start so that no
        /// event is missed.
        /// </summary>
        public void LoginClicked(object sender, System.EventArgs e)
        {
            if (!ValidateInput())
                return;

            string strLogin = txtID.Text.Trim();
            string strPassword = txtPassword.Text;
            string strUID = SSDevice.LongUID;

            SSGlobal.UserID = strLogin;
            SSSetting.SaveSetting(SSSetting.SETTING_USERID, strLogin);

            logon = new SSWebServiceLogon(SSSetting.SETTING_VERSION,
                                          strUID,
                                          strLogin,
                                          strPassword);

            logon.OnStarted += Logon_OnStarted;
            logon.OnCompleted += Logon_OnCompleted;
            logon.Start();
        }

        public void CmdSignup_Clicked(System.Object sender, System.EventArgs e)
        {
            Navigation.PushModalAsync(new NavigationPage(new frmSignup1()), true);
        }

        /// <summary>
        /// Loads settings first so that LoadPreference sees the restored SSGlobal values. Errors
        /// are shown as an alert.
        /// </summary>
        private void Init()
        {
            try
            {
                LoadSetting();
                LoadPreference();

                // Starts the background threads without waiting for them, so the page becomes
                // ready before bank details or advertisements arrive.
                LoadBankAccountThread();

                // Makes sure only one tap recognizer is ever added to imgHelp.
                if (!m_IsHelpClickedInit)
                {
                    m_IsHelpClickedInit = true;

                    imgHelp.GestureRecognizers.Add(new TapGestureRecognizer()
                    {
                        Command = new Command(() => { OnHelpClicked(); })
                    });
                }

            }
            catch (Exception ex)
            {
                DisplayAlert("Error", ex.Message, LanguageController.OK);
            }

            // Set after the try/catch, so login is allowed even if loading threw an error.
            this.m_IsReady = true;
        }

        /// <summary>
        /// Any exception here is swallowed, and the fields keep whatever values they had.
        /// </summary>
        private void LoadPreference()
        {
            try
            {
                
                txtID.Text = SSGlobal.UserID;

                imgLogo.Source = SSSetting.LogoPath(SSGlobal.LogoCode);

                ReadLanguageSetting();


            }
            catch
            {

            }

        }

        /// <summary>
        /// The comparison ignores case. If the stored value matches neither language,
        /// SelectedLanguage keeps its current value.
        /// </summary>
        private void ReadLanguageSetting()
        {
            string strLanguage = SSSetting.ReadSetting(SSSetting.SETTING_LANGUAGE, "");

            if (string.Compare(strLanguage, LanguageType.English.ToString(), true)==0)
                SSLanguageController.SelectedLanguage = LanguageType.English;

            if (string.Compare(strLanguage, LanguageType.Chinese.ToString(), true) == 0)
                SSLanguageController.SelectedLanguage = LanguageType.Chinese;
            
            // Clears both highlights first so that exactly the selected language stays grey.
            lblEnglish.BackgroundColor = Color.Transparent;
            lblChinese.BackgroundColor = Color.Transparent;

            if (SSLanguageController.SelectedLanguage == LanguageType.English)
                lblEnglish.BackgroundColor = Color.LightGray;

            if (SSLanguageController.SelectedLanguage == LanguageType.Chinese)
                lblChinese.BackgroundColor = Color.LightGray;

            // A new controller instance makes bound labels re-read their texts in the selected
            // language.
            this.BindingContext = new SSLanguageController();
        }

        /// <summary>
        /// The empty check comes before the readiness check. An ID made only of spaces is rejected.
        /// A password is checked only for length, so " " passes.
        /// </summary>
        private bool ValidateInput()
        {
            string strLogin = txtID.Text;
            string strPassword = txtPassword.Text;

            if (strLogin == null || strPassword == null || strLogin.Trim().Length <= 0 || strPassword.Length <= 0)
            {
                DisplayAlert("Logon", "User ID and Password cannot be empty", LanguageController.OK);

                return false;
            }

            if (!this.m_IsReady)
            {
                DisplayAlert("Logon", "Loading from server. Please wait...", LanguageController.OK);

                return false;
            }


            return true;

        }

        public void ForgotPassword_Clicked(System.Object sender, System.EventArgs e)
        {
            PushToMenu(new frmForgotPassword());
        }


        public void OnHelpClicked()
        {
            Navigation.PushModalAsync(new frmHelp(), true);
        }

        /// <summary>
        /// Disables the button so a second logon cannot start while this one runs.
        /// </summary>
        private void Logon_OnStarted()
        {

            cmdLogin.IsEnabled = false;
            ProgressDialog.ShowDialog(LanguageController.PleaseWait);
        }

        /// <summary>
        /// A non-empty Token means success. Otherwise logon.Status is shown as the failure message.
        /// </summary>
        private void Logon_OnCompleted()
        {
            ProgressDialog.Hide();

            cmdLogin.IsEnabled = true;

            if (logon.Token.Length > 0)
            {
                SaveSetting();

                // Refreshes the logo because SaveSetting has just replaced SSGlobal.LogoCode.
                imgLogo.Source = SSSetting.LogoPath(SSGlobal.LogoCode);

                if (logon.SpecialMessage.Length > 0)
                {

                    DisplayAlert("Logon Information", logon.SpecialMessage, "OK");

                }


                // 0 goes straight to frmMenu2021, 1 opens the 2FA introduction, and any other
                // value opens the PIN page. OnAppearing checks the PIN result when that page
                // closes.
                if (logon.Required2Factor == 0)
                {
                    SSGlobal.RequiredSetStateDistrict = logon.RequiredStateDistrictSelection;

                    frmMenu2021 objNext = new frmMenu2021();

                    PushToMenu(objNext);

                }
                else if (logon.Required2Factor == 1)
                {
                    Navigation.PushModalAsync(new frm2FactorIntroduction(), true);

                }
                else
                {
                    Navigation.PushModalAsync(m_frmValidate, true);
                }

            }
            else
            {
                DisplayAlert("Logon", logon.Status, LanguageController.OK);
            }
        }

        private void PushToMenu(SSContentPage form)
        {
            Navigation.PushModalAsync(form,true);
        }

        /// <summary>
        /// Copies the logon results into SSGlobal. The feature flags go only into SSSetting fields.
        /// Logo, company and support details are also saved so that LoadSetting can restore them
        /// next time.
        /// </summary>
        private void SaveSetting()
        {
            SSGlobal.Token = logon.Token;
            SSGlobal.Password = this.txtPassword.Text;
            SSGlobal.DealerGUID = logon.DealerGUID;
            SSGlobal.LogoCode = logon.Logo;
            SSGlobal.CompanyName = logon.CompanyName;
            SSGlobal.SupportMobile = logon.SupportMobile;
            SSGlobal.SupportEmail = logon.SupportEmail;
            SSGlobal.SupportFacebook = logon.SupportFacebook;
            SSGlobal.ReceiptAnnouncement = logon.ReceiptAnnouncement;

            SSGlobal.PaymentGateway = logon.FeaturePaymentGateway;

            SSSetting.SETTING_FEATURE_JOMPAY = logon.FeatureJomPay;
            SSSetting.SETTING_FEATURE_SHOPPING = logon.FeatureShopping;
            SSSetting.SETTING_FEATURE_VISIT = logon.FeatureVisit;


            SSSetting.SaveSetting(SSSetting.SETTING_LOGO, SSGlobal.LogoCode);
            SSSetting.SaveSetting(SSSetting.SETTING_COMPANY, SSGlobal.CompanyName);
            SSSetting.SaveSetting(SSSetting.SETTING_SUPPORT_MOBILE, SSGlobal.SupportMobile);
            SSSetting.SaveSetting(SSSetting.SETTING_SUPPORT_EMAIL, SSGlobal.SupportEmail);
            SSSetting.SaveSetting(SSSetting.SETTING_SUPPORT_FACEBOOK, SSGlobal.SupportFacebook);

            string strPassword = txtPassword.Text;

            // With Remember off, the password is cleared both from the text box and from what gets
            // stored.
            if (!chkRemember.IsToggled)               
                strPassword = "";

            this.txtPassword.Text = strPassword;

            VMSEncryption objEncrypt = new VMSEncryption();

            // Encrypted with the device's LongUID as the key. LoadSetting decrypts it with the
            // same UID.
            strPassword = objEncrypt.Encrypt(strPassword, SSDevice.LongUID);

            SSSetting.SaveSetting(SSSetting.SETTING_PASSWORD, strPassword);

        }

        /// <summary>
        /// Each ReadSetting passes the current SSGlobal value as its default, so a missing key
        /// leaves the value unchanged.
        /// </summary>
        private void LoadSetting()
        {
            lblVersion.Text = "Ver. "+SSSetting.SETTING_VERSION;
            lblPoweredBy.Text = SSSetting.SETTING_POWERED_BY;

            SSGlobal.UserID = SSSetting.ReadSetting(SSSetting.SETTING_USERID, SSGlobal.UserID);
            SSGlobal.LogoCode = SSSetting.ReadSetting(SSSetting.SETTING_LOGO, SSGlobal.LogoCode);
            SSGlobal.CompanyName = SSSetting.ReadSetting(SSSetting.SETTING_COMPANY, SSGlobal.CompanyName);
            SSGlobal.SupportMobile = SSSetting.ReadSetting(SSSetting.SETTING_SUPPORT_MOBILE, SSGlobal.SupportMobile);
            SSGlobal.SupportEmail = SSSetting.ReadSetting(SSSetting.SETTING_SUPPORT_EMAIL, SSGlobal.SupportEmail);
            SSGlobal.SupportFacebook = SSSetting.ReadSetting(SSSetting.SETTING_SUPPORT_FACEBOOK, SSGlobal.SupportFacebook);
            
            string  strPassword = SSSetting.ReadSetting(SSSetting.SETTING_PASSWORD, "");

            // The Remember toggle is derived only from whether a stored password value exists.
            this.chkRemember.IsToggled = (strPassword.Length>0);

            if (chkRemember.IsToggled)
            {
                VMSEncryption objEncrypt = new VMSEncryption();

                this.txtPassword.Text = objEncrypt.Decrypt(strPassword, SSDevice.LongUID);
            }

        }

        /// <summary>
        /// Each thread sends its UI changes back through BeginInvokeOnMainThread.
        /// </summary>
        private void LoadBankAccountThread()
        {
            (new Thread(new ThreadStart(LoadBankAccount))).Start();
            (new Thread(new ThreadStart(DisplayAdvertisement))).Start();
        }

        /// <summary>
        /// Loads bank info into the shared resource before SSResourceBankList is built from it. Any
        /// failure is ignored, and the list is left as it was.
        /// </summary>
        private void LoadBankAccount()
        {
            try
            {
                SSGlobal.SSResource.LoadBankInfo();

                SSResourceBankList res = new SSResourceBankList();

                Device.BeginInvokeOnMainThread(() =>
                {
                    lblBankIn.Text = res.AccountName;

                    lstRecord.ItemsSource = res.LstRecord;
                });
            }
            catch
            {

            }
        }

        /// <summary>
        /// -1 keeps resolved DNS entries cached without expiry. Round robin cycles through multiple
        /// addresses for a host. Keep-alive starts after 600000 ms (10 minutes) idle and repeats
        /// every 600000 ms. Any exception is ignored.
        /// </summary>
        private void SetDNSSetting()
        {
            try
            {
                ServicePointManager.DnsRefreshTimeout = -1;
                ServicePointManager.EnableDnsRoundRobin = true;
                ServicePointManager.SetTcpKeepAlive(true, 600000, 600000);
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// Time of the last scroll activity. ScrollAdvertisement waits until two seconds have
        /// passed since this moment.
        /// </summary>
        DateTime m_DtLastAdvertisementTicker = DateTime.Now;
        SSOperatorResource m_opsres;
        /// <summary>
        /// Target X offset for the next programmatic scroll.
        /// </summary>
        private double m_DblAdvertWalker = 0;
        /// <summary>
        /// True while a snap task or a programmatic scroll is in progress, so the Scrolled handler
        /// starts nothing new.
        /// </summary>
        private bool m_IsScrolling = false;
        private double m_PreviousScrolled = 0;
        /// <summary>
        /// Fires for both user and programmatic scrolls. It records the time and position, then
        /// starts the snap task only if none is running.
        /// </summary>
        void viewAdvertWide_Scrolled(object sender, Xamarin.Forms.ScrolledEventArgs e)
        {
            
            m_DtLastAdvertisementTicker = DateTime.Now;

            m_PreviousScrolled = e.ScrollX;

            if (m_IsScrolling)
                return;

            Task.Run(TaskScolling);

        }
        /// <summary>
        /// Checks every 500 ms until ScrollX has not changed between two checks, then snaps back to
        /// the start of the ad under that position. For example, 4 ads in 1600 width are 400 each,
        /// and a stop at 950 gives floor(950/400)=2, so the view moves to 800. Passing false keeps
        /// this from starting a second auto-scroll loop.
        /// </summary>
        void TaskScolling()
        {

            if (m_IsScrolling)
                return;

            // Starts at 0, so a position of exactly 0 ends the loop at once.
            double dblPrevious = 0;

            m_IsScrolling = true;
            while (dblPrevious!=m_PreviousScrolled)
            {
                m_DtLastAdvertisementTicker = DateTime.Now;
                dblPrevious = m_PreviousScrolled;

                Thread.Sleep(500);

            }

            int iTotal = m_opsres.Advertisement.Count;

            double dblWidthAd = viewAdvertWide.Content.Width / iTotal;

            double dblWalker = Math.Floor(dblPrevious / dblWidthAd) * dblWidthAd;

            m_DblAdvertWalker = dblWalker;
            ScrollAdvertisementY(false);
        }

        /// <summary>
        /// Loads the operator list and builds the ads on the main thread. Screens narrower than 500
        /// use the carousel, which is hidden when there are no ads. Wider screens get one 400-wide,
        /// 150-high slot per ad, with 50 padding on each side and a frame with 15 corner radius.
        /// </summary>
        private void DisplayAdvertisement()
        {
            try
            {
                SSGlobal.SSResource.LoadOperatorList();
                m_opsres = new SSOperatorResource(OperatorType.Unknown);

                Device.BeginInvokeOnMainThread(() =>
                {

                    viewAdvertWide.IsVisible = false;
                    layoutAdvertisement.IsVisible = false;

                    if (ScreenWidth < 500)
                    {
                        layoutAdvertisement.IsVisible = (m_opsres.Advertisement.Count > 0);

                        caro.ItemCount = m_opsres.Advertisement.Count;
                        caro.ItemsSource = m_opsres.Advertisement;
                    }
                    else
                    {

                        for (int i = 0; i < m_opsres.Advertisement.Count; i++)
                        {

                            SSImage objAD = new SSImage()
                            {
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                HeightRequest = 150,
                                Aspect = Aspect.Fill,
                                Source = m_opsres.Advertisement[i].ImageURL,
                                Hyperlink = m_opsres.Advertisement[i].LinkURL
                            };

                            Frame frmWrapAD = new Frame()
                            {
                                CornerRadius = 15,
                                Padding = 0,
                                HeightRequest = 150,
                                Content = objAD
                            };

                            StackLayout stkLayoutSlider = new StackLayout()
                            {
                                WidthRequest = 400,
                                HeightRequest = 150,
                                Padding = new Thickness(50, 0),
                                Children =
                                {
                                    frmWrapAD
                                }
                            };

                            layoutAdvertisementWide.Children.Add(stkLayoutSlider);
                        }

                        viewAdvertWide.IsVisible = true;

                    }

                });

            }
            catch
            {
                // If loading fails, the method returns and the auto-scroll loop is never started.
                return;
            }


            // The loop starts whatever the screen width, including when the wide view stays
            // hidden.
            Task.Run(ScrollAdvertisement);
        }

        /// <summary>
        /// Each ad's width is the content width divided by the ad count. The method waits in 1 s
        /// steps until two seconds pass with no scrolling, then moves one ad forward. It wraps to 0
        /// once the right edge of the view would reach the end. For example, with 4 ads of 400 and
        /// an 800-wide view, the offset goes 0, 400, 800, and at 800 the check 800+800&gt;=1600
        /// sends it back to 0.
        /// </summary>
        private void ScrollAdvertisement()
        {


            int iCount = m_opsres.Advertisement.Count;

            double dblTotalWidth = viewAdvertWide.Content.Width;

            double dblWidthAd = dblTotalWidth / iCount;


            while ((DateTime.Now) <= (m_DtLastAdvertisementTicker.AddSeconds(2)))
            {
                Thread.Sleep(1000);
            }

            if ((m_DblAdvertWalker + viewAdvertWide.Width) >= (iCount * dblWidthAd))
            {
                m_DblAdvertWalker = 0;
            }
            else
            {
                m_DblAdvertWalker += dblWidthAd;
            }

            ScrollAdvertisementY(true);

        }
        /// <summary>
        /// Resets the ticker so the next wait counts from now. m_IsScrolling is set before the
        /// animation so its Scrolled events do not start the snap task. After the animation ends
        /// the flag is cleared, and with IsContinueWith the next ScrollAdvertisement is scheduled,
        /// which closes the loop.
        /// </summary>
        void ScrollAdvertisementY(bool IsContinueWith)
        {
            m_DtLastAdvertisementTicker = DateTime.Now;

            m_IsScrolling = true;
            Device.BeginInvokeOnMainThread(() =>
            {

                viewAdvertWide.ScrollToAsync(m_DblAdvertWalker, 0, true).ContinueWith((task) =>
                {

                    m_IsScrolling = false;

                    if (IsContinueWith)
                        Task.Run(ScrollAdvertisement);
                });

            });

        }

        private void CheckBiometric()
        {
        }
    }
}
