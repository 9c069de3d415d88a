/*
 * Runs the main menu page: shows the user's balance, the announcement and feature buttons, and
 * opens a separate page for each button or advert tapped. OnAppearing reloads the summary and
 * announcement each time the page shows, while OnAppearingOnce submits the push token and opens
 * the first-run modals. A background thread started in Init loads the adverts. On narrow screens
 * they go in a carousel; on wider ones they form a horizontal strip that scrolls itself.
 * Auto-scrolling and user scrolling coordinate through the shared fields m_DblAdvertWalker,
 * m_IsScrolling, m_DtLastAdvertisementTicker and m_PreviousScrolled, which both the UI thread and
 * worker threads touch.
 */
using Lanvitec.Mobile;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Lanvitec.VMS.Mobile
{
    public partial class frmMenu2021 : SSContentPageCustom
    {
        /// <summary>
        /// Each web service field is replaced by a new instance on every load, and its completion
        /// handler reads results back from that field.
        /// </summary>
        SSWebServiceSummary m_Summary;
        SSWebServiceAnnoucement m_Announcement;
        SSWebServiceSalesReport m_Sales;
        SSWebServiceSubmitPushToken m_PushToken;

        /// <summary>
        /// Starting at MinValue makes the first back press always count as older than two seconds,
        /// so it shows the toast rather than exiting.
        /// </summary>
        DateTime m_DtBackPressedTime = DateTime.MinValue;
        /// <summary>
        /// Target horizontal offset for the next programmatic scroll of the advert strip, kept a
        /// whole number of page widths from zero.
        /// </summary>
        double m_DblAdvertWalker = 0d;

        /// <summary>
        /// True while a programmatic scroll or a settle-and-snap is running; it stops a user scroll
        /// event from starting another snap task meanwhile.
        /// </summary>
        bool m_IsScrolling = false;

        /// <summary>
        /// Time of the last scroll activity; auto-advance waits until two seconds have passed since
        /// this value.
        /// </summary>
        DateTime m_DtLastAdvertisementTicker = DateTime.Now;
        /// <summary>
        /// Latest ScrollX reported by the strip, polled by TaskScolling to detect when scrolling
        /// has stopped.
        /// </summary>
        double m_PreviousScrolled = 0;

        /// <summary>
        /// Set by the background advert thread and later read by the scrolling methods for the
        /// advert count.
        /// </summary>
        SSOperatorResource m_opsres;
        public frmMenu2021()
        {
            InitializeComponent();

            // Registers the page globally before Init runs, so the reference exists before the
            // advert thread starts.
            SSGlobal.MenuPage = this;

            Init();
        }

        private void Init()
        {
            imgLogo.Source = SSSetting.LogoPath(SSGlobal.LogoCode);
            lblVersion.Text = "Ver. " + SSSetting.SETTING_VERSION;
            lblPoweredBy.Text = SSSetting.SETTING_POWERED_BY;
            RemoveMenu();

            lblAnnoucement.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() =>
                {
                    OnLabelClicked();
                })
            });

            pnlAccount.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() =>
                {
                    OnpnlAccountlClicked();
                })
            });

            // The softpin row collapses to zero height when the feature is off, or for the user id
            // "appreview" compared case-insensitively.
            if (!SSSetting.SETTING_FEATURE_SOFTPIN || string.Compare(SSGlobal.UserID, "appreview", true) == 0)
            {
                gridMenu.RowDefinitions[1].Height = new GridLength(0);
            }

            // Advert loading runs off the UI thread because it loads the operator list first; it
            // marshals UI work back through BeginInvokeOnMainThread.
            System.Threading.Thread AdvertisementThread = new System.Threading.Thread(DisplayAdvertisement);
            AdvertisementThread.Start();
        }

        protected override bool IsModalPage => true;
        protected override void OnAppearing()
        {
            base.OnAppearing();

            ShowMenuButton();

            LoadSummary();
            LoadAnnouncement();
        }

        protected override void OnAppearingOnce()
        {
            base.OnAppearingOnce();

            SubmitPushToken();

            // Neither push is awaited. The area selection request is issued before the splash
            // page, then the carousel is filled.
            if (SSGlobal.RequiredSetStateDistrict)
            {
                Navigation.PushModalAsync(new Forms.frmAreaSelection());
            }

            GotoSplash();

            LoadAdvertisement();
        }

        private void ShowMenuButton()
        {
            if (!SSSetting.SETTING_FEATURE_GAMEPIN)
            {
                cmdGamePin.IsVisible = false;
                // With the game pin button hidden, bill payment moves to row 1, column 1 of its
                // grid.
                cmdBillPayment.SetValue(Grid.RowProperty, 1);
                cmdBillPayment.SetValue(Grid.ColumnProperty, 1);
            }

            if (SSSetting.SETTING_FEATURE_SHOPPING)
            {
                cmdShopping.IsVisible = true;
            }

            if (!SSSetting.SETTING_FEATURE_INSURANCE)
            {
                cmdInsurance.IsVisible = false;
            }
            if (!SSSetting.SETTING_FEATURE_VISIT)
            {
                cmdVisit.IsVisible = false;
            }
        }

        private void RemoveMenu()
        {
            // Only Android trims the toolbar; it keeps the first three items and removes the rest
            // from index 3 on.
            if (SSSetting.ThisDevice != DeviceType.Android) return;

            while (ToolbarItems.Count > 3)
            {
                ToolbarItems.RemoveAt(3);
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // A second press within two seconds goes to the base handler; otherwise the press is
            // consumed and the timer restarts. Example: presses at 0 s and 1.5 s exit, but presses
            // at 0 s and 3 s each show the toast.
            if (DateTime.Now.Subtract(m_DtBackPressedTime) > new TimeSpan(0, 0, 2))
            {
                SSToast.Toast(this, "Press back again to exit", ToastDelay.Short);

                m_DtBackPressedTime = DateTime.Now;

                return true;
            }
            else
            {
                return base.OnBackButtonPressed();
            }
        }

        protected void OnLabelClicked()
        {
            // Uses the date and text from the last announcement load; m_Announcement is assigned
            // in LoadAnnouncement during OnAppearing.
            Navigation.PushModalAsync(new frmAnnouncement(m_Announcement.Date, m_Announcement.Announcement));
        }

        private void OnpnlAccountlClicked()
        {
            Navigation.PushModalAsync(new frmAccount());
        }

        private void OnRefreshClicked()
        {
            LoadSummary();
        }

        private void imgTopupGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            TopupActionSheet();
        }

        private void imgProfile_Tapped(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new frmAccount());
        }

        private void Notification_Clicked(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new frmNotification());
        }

        private void Setting_Clicked(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new frmSetting());
        }

        private void Refresh_Clicked(object sender, EventArgs e)
        {
            LoadSummary();
        }

        private void BillPaymentHistory_Clicked(object sender, EventArgs e)
        {
            // This page is wrapped in a NavigationPage before being pushed modally, unlike most
            // other targets.
            Navigation.PushModalAsync(new NavigationPage(new frmBillPaymentHistory()));
        }

        private void TopupHistory_Clicked(object sender, EventArgs e)
        {
            // These history pages use PushAsync onto the current navigation stack instead of a
            // modal push.
            Navigation.PushAsync(new frmTopupHistory(OperatorType.Unknown));
        }

        private void SoftpinHistory_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new frmSoftpinHistory());
        }

        private void Transactions_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new frmTransactionList());
        }

        private void Logout_Clicked(object sender, EventArgs e)
        {
            Logout();
        }

        private void cmdFlexi_Clicked(object sender, EventArgs e)
        {
            // Feature buttons do nothing until FormAppeared is true.
            if (!FormAppeared) return;

            Navigation.PushModalAsync(new frmListFlexi(OperatorType.Flexi));
        }

        private void cmdIDD_Clicked(object sender, EventArgs e)
        {
            if (!FormAppeared) return;

            Navigation.PushModalAsync(new frmListFlexi(OperatorType.International));
        }

        private void cmdSoftpin_Clicked(object sender, EventArgs e)
        {
            if (!FormAppeared) return;

            Navigation.PushModalAsync(new frmListFlexi(OperatorType.Softpin));
        }

        private void cmdGamePin_Clicked(object sender, EventArgs e)
        {
            if (!FormAppeared) return;

            Navigation.PushModalAsync(new frmListFlexi(OperatorType.GamePin));
        }

        private void cmdDigitalVoucher_OnClick(object sender, EventArgs e)
        {
            if (!FormAppeared) return;

            Navigation.PushModalAsync(new frmListFlexi(OperatorType.ShoppingVoucher));
        }

        private void cmdBillPayment_Clicked(object sender, EventArgs e)
        {
            if (!FormAppeared) return;

            Navigation.PushModalAsync(new frmBillCategory());
        }

        private void cmdShopping_Clicked(object sender, EventArgs e)
        {
            if (!FormAppeared) return;
            Navigation.PushModalAsync(new frmShoppingMain());
        }

        private void cmdVisit_Clicked(object sender, EventArgs e)
        {
            if (!FormAppeared) return;
            Navigation.PushModalAsync(new NavigationPage(new frmMLMenu()));
        }

        private void cmdInsurance_Clicked(object sender, EventArgs e)
        {
            if (!FormAppeared) return;

            Navigation.PushModalAsync(new frmInsuranceMenu());
        }

        private void cmdLoan_OnClick(object sender, EventArgs e)
        {
            if (!FormAppeared) return;

            Navigation.PushModalAsync(new frmLoanOrderList());
        }

        private void cmdAccount_Clicked(object sender, EventArgs e)
        {
            if (!FormAppeared) return;

            Navigation.PushModalAsync(new frmAccount());
        }

        private void LogoutClicked(object sender, EventArgs e)
        {
            Logout();
        }

        void imgAdvert_Tapped(object sender, System.EventArgs e)
        {
            SSImage img = (SSImage)sender;

            // An advert with a blank operator type, after trimming, is not tappable.
            string StrOperatorType = img.OperatorType.Trim();
            string StrAdvertType = img.AdvertisementType;

            if (StrOperatorType.Length <= 0)
            {
                return;
            }

            // An "BRAVALOR" advert type, compared case-insensitively, goes to the loan order list.
            if (string.Compare(StrAdvertType, "BRAVALOR", true) == 0)
            {
                var frmBravalor = new frmLoanOrderList();
                this.Navigation.PushModalAsync(frmBravalor);
            }
            else
            {
                // Only the operator type "flexi", in any case, maps to Flexi; every other value is
                // treated as Softpin.
                OperatorType op = OperatorType.Softpin;
                if (StrOperatorType.ToLower() == "flexi")
                {
                    op = OperatorType.Flexi;
                }
                SSOperatorResource ores = new SSOperatorResource(op);

                // The operator is found by matching its Type to the advert type
                // case-insensitively; with no match the tap does nothing.
                var ObjOperator = ores.LstOperator.FirstOrDefault(p => string.Compare(p.Type, StrAdvertType, true) == 0);
                if (ObjOperator != null)
                {
                    this.Navigation.PushModalAsync(new frmListFlexiDenom(ObjOperator, op));
                }
            }
        }

        private void viewAdvertWide_Scrolled(object sender, ScrolledEventArgs e)
        {
            System.Console.WriteLine("ScrollX: " + e.ScrollX.ToString());
            System.Console.WriteLine("m_DblAdvertWalker: " + m_DblAdvertWalker.ToString());

            // Each scroll event, user or programmatic, pushes back the auto-advance timer and
            // records the position for TaskScolling.
            m_DtLastAdvertisementTicker = DateTime.Now;
            m_PreviousScrolled = e.ScrollX;

            // Events raised during a programmatic scroll or an ongoing snap only update the fields
            // above, so no second snap task starts.
            if (m_IsScrolling) return;
            Task.Run((Action)TaskScolling);
        }

        private void DisplayAdvertisement()
        {
            SSGlobal.SSResource.LoadOperatorList();
            m_opsres = new SSOperatorResource(OperatorType.Unknown);
           
            try
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    viewAdvertWide.IsVisible = false;
                    caro2.IsVisible = false;

                    // Narrow screens, under 500 units, use the carousel and skip building the wide
                    // strip.
                    if (ScreenWidth < 500)
                    {
                        caro2.IsVisible = m_opsres.Advertisement.Count > 0;
                        caro2.ItemCount = m_opsres.Advertisement.Count;
                        caro2.ItemsSource = m_opsres.Advertisement;
                        return;
                    }

                    for(int ctr = 0; ctr < m_opsres.Advertisement.Count; ctr++)
                    {
                        SSImage imgAdvert = new SSImage();
                        imgAdvert.VerticalOptions = LayoutOptions.FillAndExpand;
                        imgAdvert.HeightRequest = 150;
                        imgAdvert.Aspect = Aspect.Fill;
                        imgAdvert.Source = m_opsres.Advertisement[ctr].ImageURL;
                        imgAdvert.Hyperlink = m_opsres.Advertisement[ctr].LinkURL;

                        Frame fmMain = new Frame();
                        fmMain.CornerRadius = 15;
                        fmMain.Padding = 0;
                        fmMain.HeightRequest = 150;
                        fmMain.Content = imgAdvert;

                        StackLayout layoutAdvert = new StackLayout();
                        layoutAdvert.WidthRequest = 400;
                        layoutAdvert.HeightRequest = 150;
                        layoutAdvert.Padding = new Thickness(50, 0);
                        layoutAdvert.Children.Add(fmMain);

                        layoutAdvertisementWide.Children.Add(layoutAdvert);
                    }

                    if (m_opsres.Advertisement.Count > 0)
                    {
                        double dblPageWidth = ((viewAdvertWide.Content as StackLayout).Children[0] as StackLayout).Width;
                        viewAdvertWide.IsVisible = true;
                        // The visible width is trimmed to whole pages. Example: screen 1000 and
                        // page 400 give floor(2.5) × 400 = 800.
                        viewAdvertWide.WidthRequest = Math.Floor(ScreenWidth / dblPageWidth) * dblPageWidth;
                    }

                });
            }
            catch { }
            // Starts the auto-advance cycle, which continues through ScrollAdvertisementY's
            // continuation.
            Task.Run(ScrollAdvertisement);
        }

        private void ScrollAdvertisement()
        {
            // Polls once a second and proceeds only once two seconds have passed since the last
            // scroll activity.
            while (DateTime.Now <= this.m_DtLastAdvertisementTicker.AddSeconds(2))
            {
                Thread.Sleep(1000);
            }
           
            int intItemCount = m_opsres.Advertisement.Count;
            double dblPageWidth = this.viewAdvertWide.Content.Width / intItemCount;
            double maxWidth = dblPageWidth * intItemCount;

            // Advances one page, or wraps to zero once the view would reach the end. Example:
            // content 1200 with 3 adverts gives a page of 400; with view width 800, offsets go 0 →
            // 400 → 0, because 400 + 800 ≥ 1200.
            if (this.m_DblAdvertWalker + viewAdvertWide.Width >= maxWidth)
            {
                m_DblAdvertWalker = 0;
            }
            else
            {
                m_DblAdvertWalker += dblPageWidth;
            }

            ScrollAdvertisementY(true);
        }
        private void ScrollAdvertisementY(bool IsContinueWith)
        {
            // Resetting the ticker here makes the next ScrollAdvertisement wait about two more
            // seconds before advancing again.
            m_DtLastAdvertisementTicker = DateTime.Now;
            m_IsScrolling = true;
            Device.BeginInvokeOnMainThread(() =>
            {
                // The continuation runs after the animated scroll finishes, clears the flag and,
                // for auto-advance, schedules the next step.
                viewAdvertWide.ScrollToAsync(m_DblAdvertWalker, 0, true).ContinueWith((task) =>
                {
                    m_IsScrolling = false;
                    if (IsContinueWith)
                    {
                        ScrollAdvertisement();
                    }
                });
            });
        }

        private void TaskScolling()
        {
            //Wait until end of scrolling
            if (m_IsScrolling) return;

            double dblCurrent = 0;
            m_IsScrolling = true;
            // Waits until ScrollX is unchanged across a 500 ms sleep, keeping the ticker fresh so
            // auto-advance does not interfere. If the position is 0, the loop is skipped.
            while (dblCurrent != m_PreviousScrolled)
            {
                m_DtLastAdvertisementTicker = DateTime.Now;
                dblCurrent = m_PreviousScrolled;
                Thread.Sleep(500);
            }

            int intItemCount = m_opsres.Advertisement.Count;
            double dblPageWidth = this.viewAdvertWide.Content.Width / intItemCount;

            // Snaps back to the start of the current page. Example: position 950 with page 400
            // gives floor(2.375) × 400 = 800.
            double newScrollPosition = Math.Floor(dblCurrent / dblPageWidth) * dblPageWidth;
            m_DblAdvertWalker = newScrollPosition;

            // false means the snap does not chain into another auto-advance; the running
            // ScrollAdvertisement cycle carries on.
            ScrollAdvertisementY(false);
        }

        private void GotoSplash()
        {
            this.Navigation.PushModalAsync(new frmSplash(false));
        }
        #region "Summary"

        private void LoadSummary()
        {
            // Placeholder balance shown until Summary_OnCompleted fills in the real figure.
            lblBalance.Text = "- pts";

            m_Summary = new SSWebServiceSummary();
            m_Summary.OnStarted += Summary_OnStarted;
            m_Summary.OnCompleted += Summary_OnCompleted;
            m_Summary.Start();
        }

        private void LoadSalesReport()
        {
            m_Sales = new SSWebServiceSalesReport(DateTime.Today, DateTime.Today.AddDays(1), ReportType.All);
            m_Sales.OnCompleted += Sales_OnCompleted;
            m_Sales.Start();

        }

        private void Sales_OnCompleted()
        {
            string StrSalesStatus = m_Sales.Status.ToLower();
        }

        private void LoadAnnouncement()
        {
            m_Announcement = new SSWebServiceAnnoucement();
            m_Announcement.OnCompleted += Announcement_OnCompleted;
            m_Announcement.Start();
        }

        private void LoadAdvertisement()
        {
            // Uses its own SSOperatorResource, separate from the one the background thread stores
            // in m_opsres.
            SSOperatorResource ores = new SSOperatorResource(OperatorType.Unknown);

            caro2.IsVisible = ores.Advertisement.Count > 0;
            caro2.ItemsSource = ores.Advertisement;
            caro2.ItemCount = ores.Advertisement.Count;
        }

        private void SubmitPushToken()
        {
            // Submits only when a non-blank token exists and is flagged as updated.
            if (SSGlobal.PushToken.Trim().Length <= 0) return;

            if (!SSGlobal.PushTokenUpdated) return;

            m_PushToken = new SSWebServiceSubmitPushToken();
            m_PushToken.OnCompleted += PushToken_OnCompleted;
            m_PushToken.Start();
        }

        private void Summary_OnStarted()
        {
        }

        private void Summary_OnCompleted()
        {
            lblName.Text = m_Summary.Name;
            lblBalance.Text = VMSConvert.ConvertToCurrencyString(m_Summary.Balance, true) + " pts";

            // Only the first announcement in the summary is shown as a notice.
            if (m_Summary.Announcements.Count > 0)
            {
                SSAnnouncement ann = m_Summary.Announcements[0];

                SSNotice.Notice(this, ann);
            }
        }

        private void Announcement_OnCompleted()
        {
            string StrAnnouncement = m_Announcement.Date + " * " + m_Announcement.Announcement;
            // The "*" joiner and any asterisk in the text are padded with spaces. Example: "D * A"
            // becomes "D  *  A".
            lblAnnoucement.Text = StrAnnouncement.Replace("*", " * ");
        }

        private void PushToken_OnCompleted()
        {
            // Clearing the flag on success stops resubmission; a failed submit leaves it set, so a
            // later OnAppearingOnce tries again.
            if (m_PushToken.Successful)
                SSGlobal.PushTokenUpdated = false;
        }

        private async void Logout()
        {
            bool answer = await DisplayAlert("Logout", "Are you sure to log out?", "Yes", "No");

            if (!answer) return;

            // Runs only after the user confirms; credentials are cleared and then this modal page
            // is popped.
            SSGlobal.ClearCredential();
            await Navigation.PopModalAsync(true);
        }

        #endregion
    }
}
