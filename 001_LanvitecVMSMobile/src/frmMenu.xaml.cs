/*
 * Runs the main menu page: it shows the logo, version, account name, points balance, announcement
 * and advertisements, and opens other pages as modals when buttons, labels and toolbar items are
 * tapped. The constructor registers the page in SSGlobal.MenuPage and adjusts the layout once for
 * the device and feature settings. Every time the page appears it hides disabled feature buttons
 * and starts fresh summary and announcement web service calls, whose OnCompleted handlers read
 * results back from the stored request fields. On first appearance only it submits a pending push
 * token, may push area selection, pushes the splash page and fills the advertisement carousel.
 * Logout asks for confirmation, clears stored credentials and pops this modal page.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Lanvitec.VMS.Mobile.Forms;

namespace Lanvitec.VMS.Mobile {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmMenu : SSContentPageCustom {

        /// <summary>
        /// The latest request objects are kept in fields so each OnCompleted handler, which takes
        /// no arguments, can read its results from them.
        /// </summary>
        private SSWebServiceSummary m_Summary;
        private SSWebServiceAnnoucement m_Announcement;
        private SSWebServiceSubmitPushToken m_PushToken;
        /// <summary>
        /// Starts at MinValue so the first back press always counts as more than two seconds after
        /// the previous one.
        /// </summary>
        private DateTime m_DtBackPressedTime = DateTime.MinValue;

        public frmMenu() {

            InitializeComponent();

            // Assigned before Init so the page can be reached through SSGlobal as soon as it is
            // constructed.
            SSGlobal.MenuPage = this;
            Init();
        }


        private void Init() {
            imgLogo.Source = SSSetting.LogoPath(SSGlobal.LogoCode);
            lblVersion.Text = "Ver. " + SSSetting.SETTING_VERSION;

            // Device-specific layout tweaks run once here, while the feature-flag button hiding
            // runs on every appearance.
            RemoveMenu();
            AdjustButtonSpacing();

            lblAnnoucement.GestureRecognizers.Add(new TapGestureRecognizer() {
                Command = new Command(() => {
                    OnLabelClicked();
                })
            });

            pnlAccount.GestureRecognizers.Add(new TapGestureRecognizer() {
                Command = new Command(() => {
                    OnpnlAccountlClicked();
                })
            });

            // Grid row 1 is collapsed to zero height when the softpin feature is off or the user
            // ID equals "appreview" in any letter case.
            if (SSSetting.SETTING_FEATURE_SOFTPIN == false || string.Compare(SSGlobal.UserID, "appreview", true) == 0) {
                gridMenu.RowDefinitions[1].Height = new GridLength(0);
            }
        }

        protected override bool IsModalPage {
            get {
                return true;
            }
        }

        protected override void OnAppearing() {
            base.OnAppearing();

            ShowMenuButton();
            LoadSummary();
            LoadAnnouncement();
        }

        protected override void OnAppearingOnce() {
            base.OnAppearingOnce();

            SubmitPushToken();

            // The area selection push and the splash push that follows are both issued without
            // awaiting either one.
            if (SSGlobal.RequiredSetStateDistrict) {
                this.Navigation.PushModalAsync(new frmAreaSelection(), true);
            }

            GotoSplash();
            LoadAdvertisement();
        }

        private void ShowMenuButton() {
            if (SSSetting.SETTING_FEATURE_GAMEPIN == false) {
                cmdGamePin.IsVisible = false;
                // With the game pin button hidden, the bill payment button is moved to row 1,
                // column 1 of its grid.
                cmdBillPayment.SetValue(Grid.RowProperty, 1);
                cmdBillPayment.SetValue(Grid.ColumnProperty, 1);
            }

            if (SSSetting.SETTING_FEATURE_SHOPPING == false) {
                cmdShopping.IsVisible = false;
            }

            if (SSSetting.SETTING_FEATURE_VISIT == false) {
                cmdVisit.IsVisible = false;
            }
        }

        /// <summary>
        /// Keeps only the first three toolbar items on iOS by removing index 3 until the count
        /// drops to three; for example, five items take two removals.
        /// </summary>
        private void RemoveMenu() {
            if (SSSetting.ThisDevice == DeviceType.iOS) {
                while (this.ToolbarItems.Count > 3) {
                    ToolbarItems.RemoveAt(3);
                }
            }
        }

        private void AdjustButtonSpacing() {
            if (SSSetting.ThisDevice == DeviceType.Android) {
                layoutButton1.Spacing = -4;
                layoutButton2.Spacing = -4;
            }
        }

        protected override bool OnBackButtonPressed() {
            // A press counts as the first of a pair unless it comes within two seconds of the last
            // one: a press at 10.0 s shows the toast and returns true, so the page stays; a press
            // at 11.5 s (1.5 s later) goes to the base handling instead.
            if (DateTime.Now.Subtract(m_DtBackPressedTime) > new TimeSpan(0, 0, 2)) {
                SSToast.Toast(this, "Press back again to exit", ToastDelay.Short);
                m_DtBackPressedTime = DateTime.Now;
                return true;
            }
            else {
                return base.OnBackButtonPressed();
            }
        }


        /// <summary>
        /// Reads the date and text from the announcement request started by the most recent
        /// OnAppearing.
        /// </summary>
        protected void OnLabelClicked() {
            this.Navigation.PushModalAsync(new frmAnnouncement(m_Announcement.Date, m_Announcement.Announcement), true);
        }

        private void OnpnlAccountlClicked() {
            this.Navigation.PushModalAsync(new frmAccount(), true);
        }

        private void OnRefreshClicked() {
            LoadSummary();
        }


        private void imgPromotion_Tapped(object sender, EventArgs e) {
            pnlAdvertisement.IsVisible = false;
        }

        private void imgTopupGestureRecognizer_Tapped(object sender, EventArgs e) {
            TopupActionSheet();
        }

        private void Notification_Clicked(object sender, EventArgs e) {
            this.Navigation.PushModalAsync(new frmNotification(), true);
        }

        private void Setting_Clicked(object sender, EventArgs e) {
            this.Navigation.PushModalAsync(new frmSetting(), true);
        }

        private void Refresh_Clicked(object sender, EventArgs e) {
            LoadSummary();
        }

        private void BillPaymentHistory_Clicked(object sender, EventArgs e) {
            this.Navigation.PushModalAsync(new frmBillPaymentHistory(), true);
        }

        private void TopupHistory_Clicked(object sender, EventArgs e) {
            this.Navigation.PushModalAsync(new frmTopupHistory(OperatorType.Unknown), true);
        }

        private void SoftpinHistory_Clicked(object sender, EventArgs e) {
            this.Navigation.PushModalAsync(new frmSoftpinHistory(), true);
        }

        private void Transactions_Clicked(object sender, EventArgs e) {
            this.Navigation.PushModalAsync(new frmTransactionList(), true);
        }

        private void Logout_Clicked(object sender, EventArgs e) {
            Logout();
        }


        private void cmdFlexi_Clicked(object sender, EventArgs e) {
            // Each menu button ignores taps while FormAppeared is false and otherwise opens its
            // page modally with animation.
            if (FormAppeared == false) {
                return;
            }
            this.Navigation.PushModalAsync(new frmListFlexi(OperatorType.Flexi, string.Empty), true);
        }

        private void cmdIDD_Clicked(object sender, EventArgs e) {
            if (FormAppeared == false) {
                return;
            }
            this.Navigation.PushModalAsync(new frmListFlexi(OperatorType.International, string.Empty), true);
        }

        private void cmdSoftpin_Clicked(object sender, EventArgs e) {
            if (FormAppeared == false) {
                return;
            }
            this.Navigation.PushModalAsync(new frmListFlexi(OperatorType.Softpin, string.Empty), true);
        }

        private void cmdGamePin_Clicked(object sender, EventArgs e) {
            if (FormAppeared == false) {
                return;
            }
            this.Navigation.PushModalAsync(new frmListFlexi(OperatorType.GamePin, string.Empty), true);
        }

        private void cmdBillPayment_Clicked(object sender, EventArgs e) {
            if (FormAppeared == false) {
                return;
            }
            this.Navigation.PushModalAsync(new frmBillCategory(), true);
        }

        private void cmdShopping_Clicked(object sender, EventArgs e) {
            if (FormAppeared == false) {
                return;
            }
            this.Navigation.PushModalAsync(new frmShoppingMain(), true);
        }

        private void cmdVisit_Clicked(object sender, EventArgs e) {
            if (FormAppeared == false) {
                return;
            }
            this.Navigation.PushModalAsync(new NavigationPage(new frmMLMenu()), true);
        }

        private void cmdInsurance_Clicked(object sender, EventArgs e) {
            if (FormAppeared == false) {
                return;
            }
            this.Navigation.PushModalAsync(new frmInsuranceMenu(), true);
        }

        private void cmdAccount_Clicked(object sender, EventArgs e) {
            if (FormAppeared == false) {
                return;
            }
            this.Navigation.PushModalAsync(new frmAccount(), true);
        }

        private void LogoutClicked(object sender, EventArgs e) {
            Logout();
        }

        private void imgAdvert_Tapped(object sender, EventArgs e) {
            SSImage img = (SSImage)sender;
            // Adverts whose OperatorType is empty or only whitespace do nothing when tapped.
            // Otherwise "flexi" in any case, such as "FLEXI", opens the Flexi list, and any other
            // value opens the Softpin list, each filtered by the image's AdvertisementType.
            if (img.OperatorType.Trim().Length > 0) {
                OperatorType value = OperatorType.Softpin;
                if (string.Compare(img.OperatorType, "flexi", true) == 0) {
                    value = OperatorType.Flexi;
                }

                this.Navigation.PushModalAsync(new frmListFlexi(value, img.AdvertisementType), true);
            }
        }

        private void GotoSplash() {
            this.Navigation.PushModalAsync(new frmSplash(false));
        }


        private void LoadSummary() {
            // Shows a placeholder balance until Summary_OnCompleted replaces it; each call creates
            // a new request object and handler instead of reusing the previous one.
            lblBalance.Text = "- pts";

            m_Summary = new SSWebServiceSummary();
            m_Summary.OnCompleted += new SSWebServiceModule.Complete(Summary_OnCompleted);
            m_Summary.Start();
        }

        private void LoadAnnouncement() {
            m_Announcement = new SSWebServiceAnnoucement();
            m_Announcement.OnCompleted += new SSWebServiceModule.Complete(Announcement_OnCompleted);
            m_Announcement.Start();
        }

        private void LoadAdvertisement() {
            SSOperatorResource operators = new SSOperatorResource(OperatorType.Unknown);
            // The carousel stays hidden when there are no advertisements, and its ItemCount
            // mirrors the list count.
            caro2.IsVisible = (operators.Advertisement.Count > 0);
            caro2.ItemsSource = operators.Advertisement;
            caro2.ItemCount = operators.Advertisement.Count;
        }

        private void SubmitPushToken() {
            // Nothing is sent when the token is blank or whitespace, or when SSGlobal does not
            // mark it as updated since the last successful submission.
            if (SSGlobal.PushToken.Trim().Length <= 0) {
                return;
            }

            if (SSGlobal.PushTokenUpdated == false) {
                return;
            }

            m_PushToken = new SSWebServiceSubmitPushToken();
            m_PushToken.OnCompleted += new SSWebServiceModule.Complete(PushToken_OnCompleted);
            m_PushToken.Start();
        }

        private void Summary_OnCompleted() {
            lblName.Text = m_Summary.Name;
            // The balance is formatted as a currency string with a " pts" suffix, replacing the "-
            // pts" placeholder.
            lblBalance.Text = VMSConvert.ConvertToCurrencyString(m_Summary.Balance, true) + " pts";
        }

        private void Announcement_OnCompleted() {
            // The tap label shows the date and text joined by " * ", and OnLabelClicked passes the
            // same two values to the announcement page.
            lblAnnoucement.Text = m_Announcement.Date + " * " + m_Announcement.Announcement;
        }

        private void PushToken_OnCompleted() {
            // Clearing the flag only on success keeps a failed submission pending, so a later
            // SubmitPushToken call sends the token again.
            if (m_PushToken.Successful) {
                SSGlobal.PushTokenUpdated = false;
            }
        }

        private async void Logout() {
            // Answering No leaves the session and the page untouched.
            Boolean confirmed = await DisplayAlert("Logout", "Are you sure to log out?", "Yes", "No");
            if (confirmed == false) {
                return;
            }

            // Credentials are cleared before the page is popped, so whatever appears after this
            // page is removed no longer has the stored credentials.
            SSGlobal.ClearCredential();
            await this.Navigation.PopModalAsync();
        }

    }
}
