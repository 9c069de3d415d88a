/*
 * Shows one of three HTML documents (terms, privacy or refund) in a web view, chosen by the type
 * passed to the constructor. The type is stored before the view is built, and the web view's
 * address is set the first time the page appears. The back button pops the modal navigation stack.
 */
using System;
using System.Runtime.CompilerServices;
using Lanvitec.Security;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class frmTnC : SSContentPage
	{
        HTMLType m_Type;

        protected override bool IsLoginPage { get => true; }

        public enum HTMLType
        {
            TermsAndConditions,
            PrivacyPolicy,
            RefundPolicy
        }


        public frmTnC(HTMLType type)
		{
            // Type
            m_Type = type;

            InitializeComponent ();
		}


        protected override void OnAppearingOnce()
        {
            // Links
            SetHTML();

            base.OnAppearingOnce();
        }


        void Back_Clicked(object sender, EventArgs e)
        {
            this.Navigation.PopModalAsync();
        }

        void SetHTML()
        {
            string strhtml = "";

            // Each type maps to one file name, which is joined to the configured domain with a
            // backslash; PrivacyPolicy, for example, gives the domain followed by \privacy.html.
            if (m_Type == HTMLType.TermsAndConditions)
            {
                strhtml = "tnc.html";
            }
            if (m_Type == HTMLType.RefundPolicy)
            {
                strhtml = "refund.html";
            }
            if (m_Type == HTMLType.PrivacyPolicy)
            {
                strhtml = "privacy.html";
            }


            web.Source = SSSetting.SETTING_DOMAIN + @"\" + strhtml;
        }
	}


}
