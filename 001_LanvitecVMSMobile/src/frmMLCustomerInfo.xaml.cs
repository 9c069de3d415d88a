/*
 * Shows a customer's details fetched by GUID and records a visit with an optional temperature
 * picked from a list. The constructor stores the GUID and fills the picker; each appearance starts
 * the info request, whose completion fills the labels and decodes the ID image, or alerts and
 * closes the page on failure. The confirm button starts the visit request, whose completion alerts
 * and closes the page only on success. m_IsProcessing stops overlapping info requests.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Lanvitec.Security;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmMLCustomerInfo : SSContentPage
    {
		private SSWebServiceMLGetCustomerInfo m_Web;
        private SSWebServiceMLSetCustomerVisit m_Visit;

        private String m_StrCustomerGUID { get; set; } = "";
        /// <summary>
        /// Set when an info request starts and cleared when it completes, so a repeat appearance
        /// during a request starts no second one.
        /// </summary>
        private Boolean m_IsProcessing = false;

        public frmMLCustomerInfo(String StrCustomerGUID)
        {
            m_StrCustomerGUID = StrCustomerGUID;
            InitializeComponent();
            // The picker exists only after InitializeComponent, so it must be filled afterwards.
            AddTemperature();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, so coming back from another page fetches the customer
            // again.
            GetCustomerInfo();
        }

        private void AddTemperature()
        {
            cboTemperature.Items.Add("< 34");

            // Adding 0.1 repeatedly accumulates floating-point error; the "#.0" format rounds each
            // entry to one decimal, e.g. 34.1, 34.2.
            for (Double dblTemp = 34.1; dblTemp < 40.0; dblTemp += 0.1)
            {
                cboTemperature.Items.Add(dblTemp.ToString("#.0"));
            }

            cboTemperature.Items.Add("> 40");
        }

        private void Scanner_OnScanned(String StrText)
        {
            m_StrCustomerGUID = StrText;
        }
               
        private void ConfirmButton_Clicked(object sender, EventArgs e)
        {
            // With nothing selected, an empty temperature is sent.
            String StrTemperature = "";

            if (cboTemperature.SelectedItem != null)
            {
                StrTemperature = cboTemperature.SelectedItem.ToString();
            }

            m_Visit = new SSWebServiceMLSetCustomerVisit(m_StrCustomerGUID, StrTemperature);
            m_Visit.OnCompleted += Visit_OnCompleted;
            m_Visit.OnStarted += Visit_OnStarted;
            m_Visit.Start();
        }

        private void GetCustomerInfo()
        {
            if (m_IsProcessing)
            {
                return;
            }

            // A blank or whitespace-only GUID starts no request and leaves the labels as they are.
            if (m_StrCustomerGUID.Trim().Length <= 0)
            {
                return;
            }

            m_IsProcessing = true;

            m_Web = new SSWebServiceMLGetCustomerInfo(m_StrCustomerGUID);

            m_Web.OnCompleted += Web_OnCompleted;
            m_Web.OnStarted += Web_OnStarted;
            m_Web.Start();            
        }

        private void Web_OnStarted()
        {
            ProgressDialog.ShowDialog("Loading..");            
        }

        private void Web_OnCompleted()
        {
            // Cleared before the success check so both outcomes release the guard.
            m_IsProcessing = false;

            ProgressDialog.Hide();

            if (!m_Web.Successful)
            {
                base.DisplayAlert("Customer", m_Web.Status, LanguageController.OK);
                base.Navigation.PopAsync();
                return;
            }

            this.lblName.Text = m_Web.Name;
            this.lblIC.Text = m_Web.IC;
            this.lblContact.Text = m_Web.Contact;

            // FromBase64String throws on malformed input, after the labels are already filled.
            Byte[] bytes = Convert.FromBase64String(m_Web.IC_ImageBase64);

            // The factory opens a new stream on each read of the source.
            this.imgIC.Source = ImageSource.FromStream(() =>
            {
                return new System.IO.MemoryStream(bytes);
            });
        }

        private void Visit_OnStarted()
        {
            ProgressDialog.ShowDialog("Please wait..");
        }

        private void Visit_OnCompleted()
        {
            ProgressDialog.Hide();

            // On failure the page stays open, so the user can confirm again.
            if(!m_Visit.Successful)
            {
                base.DisplayAlert("Visit", m_Visit.Status, LanguageController.OK);
                return;
            }

            base.DisplayAlert("Visit", "Visit has been recorded", LanguageController.OK);
            base.Navigation.PopAsync();
        }


    }
}
