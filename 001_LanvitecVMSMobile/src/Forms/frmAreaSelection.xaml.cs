/*
 * Lets the dealer choose a state and district and sends that choice to the server. When the page
 * first appears, it starts a web call that fetches the states, each of which carries its own
 * districts. Picking a state fills the district picker from that state. Submit sends both GUIDs
 * with a second web call. Both calls share one started handler that shows the progress dialog, and
 * each completion handler hides it. A successful submit clears SSGlobal.RequiredSetStateDistrict
 * and closes the modal page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile.Forms
{
    /// <summary>
    /// The dealer picks the state and district of the shop; the server keeps them.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmAreaSelection : SSContentPage
    {
        private SSWebServiceGetStateDistrict m_WebList;
        private SSWebServiceSubmitStateDistrict m_WebSubmit;

        public frmAreaSelection()
        {
            InitializeComponent();
        }

        protected override void OnAppearingOnce()
        {
            base.OnAppearingOnce();

            m_WebList = new SSWebServiceGetStateDistrict();
            m_WebList.OnStarted += Web_OnStarted;
            m_WebList.OnCompleted += WebList_OnCompleted;
            m_WebList.Start();
        }

        private void Web_OnStarted()
        {
            ProgressDialog.ShowDialog(LanguageController.PleaseWait);
        }

        private void WebList_OnCompleted()
        {
            ProgressDialog.Hide();

            if (!m_WebList.Successful)
            {
                DisplayAlert("Location", m_WebList.Status, LanguageController.OK);
                return;
            }

            // If the fetch fails, the state picker stays empty, so Submit can only report that
            // nothing is selected.
            cboState.ItemsSource = m_WebList.States;
        }

        void cboState_SelectedIndexChanged(object sender, EventArgs e)
        {
            SSState state = (SSState)cboState.SelectedItem;
            // If no state is selected, the cast gives null and the district picker gets a null
            // items source.
            cboDistrict.ItemsSource = state?.Districts;
        }

        void Submit_Clicked(object sender, EventArgs e)
        {
            SSState state = (SSState)cboState.SelectedItem;
            SSStateDistrict district = (SSStateDistrict)cboDistrict.SelectedItem;

            if (state == null || district == null)
            {
                DisplayAlert("Location", "Please select state and district", LanguageController.OK);
                return;
            }

            // Each press of Submit builds a new call object and subscribes the handlers to it.
            m_WebSubmit = new SSWebServiceSubmitStateDistrict(state.GUID, district.GUID);
            m_WebSubmit.OnStarted += Web_OnStarted;
            m_WebSubmit.OnCompleted += WebSubmit_OnCompleted;
            m_WebSubmit.Start();
        }

        private void WebSubmit_OnCompleted()
        {
            ProgressDialog.Hide();

            if (!m_WebSubmit.Successful)
            {
                DisplayAlert("Location", m_WebSubmit.Message, LanguageController.OK);
                return;
            }

            SSGlobal.RequiredSetStateDistrict = false;
            // The server's message is shown on success too. The alert is not awaited, so the page
            // is popped while the alert is still open.
            DisplayAlert("Location", m_WebSubmit.Message, LanguageController.OK);
            Navigation.PopModalAsync();
        }
    }
}
