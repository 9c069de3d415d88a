/*
 * Offers two-factor setup or disabling through modal pages created once with this page and reused
 * on every push; a child page that sets ShouldClosePrevious makes this page close too.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frm2FactorIntroduction : SSContentPage
    {
        public bool ShouldClosePrevious = false;

        frm2FactorRequestSetupCode m_frmSetupCode = new frm2FactorRequestSetupCode();
        frm2FactorDisableFeature m_frmDisable = new frm2FactorDisableFeature();

        public frm2FactorIntroduction()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This also runs when a pushed child page is popped, so the flags read here reflect what
        /// the user did on that page.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (m_frmSetupCode.ShouldClosePrevious)
                Navigation.PopModalAsync(true);
            if (m_frmDisable.ShouldClosePrevious)
                Navigation.PopModalAsync(true);
        }

        void GoogleTapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            // The market scheme asks Android to open the store listing of the authenticator app.
            Launcher.OpenAsync(new Uri("market://details?id=com.google.android.apps.authenticator2"));
        }

        void cmdProceed_Clicked(System.Object sender, System.EventArgs e)
        {
            Navigation.PushModalAsync(m_frmSetupCode, true);
        }

        void cmdDisable_Clicked(System.Object sender, System.EventArgs e)
        {
            // Clicks that arrive before FormAppeared is set are dropped without opening the page.
            if (!FormAppeared)
                return;

            Navigation.PushModalAsync(m_frmDisable, true);
        }
    }
}
