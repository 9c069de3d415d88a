/*
 * A modal page that sends the entered ID and vehicle number to a web service requesting NCD
 * status. The image and button handlers either close the page or run GetNCD, and the service's
 * start and completion events show and hide a progress dialog.
 */
using System;
using Xamarin.Forms;


namespace Lanvitec.VMS.Mobile
{
    public partial class XfrmInsuranceCheckNCD : SSContentPage
    {
        /// <summary>
        /// Holds the request from the latest GetNCD call; web_OnCompleted reads it, and each submit
        /// replaces it.
        /// </summary>
        private SSWebServiceInsuranceGetNCD m_web;


        public XfrmInsuranceCheckNCD()
        {
            InitializeComponent();
        }


        void imgCancel_Tapped(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }


        void imgNext_Tapped(object sender, EventArgs e)
        {
            GetNCD();
        }


        void cmdCancel_Clicked(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }


        void cmdSubmit_Clicked(object sender, EventArgs e)
        {
            GetNCD();
        }


        void GetNCD()
        {
            string strID;
            string strVehicle;


            // A null ID becomes empty before trimming, but the vehicle number is passed as typed
            // and may be null.
            strID = (txtID.Text ?? string.Empty).Trim();
            strVehicle = txtVehicleNumber.Text;


            m_web = new SSWebServiceInsuranceGetNCD(strVehicle, strID);
            // Both handlers are attached before Start so that neither event is missed.
            m_web.OnStarted += new SSWebServiceModule.Started(web_OnStarted);
            m_web.OnCompleted += new SSWebServiceModule.Complete(web_OnCompleted);
            m_web.Start();
        }


        void web_OnStarted()
        {
            ProgressDialog.ShowDialog(LanguageController.Loading);
        }


        void web_OnCompleted()
        {
            ProgressDialog.Hide();


            // When the request fails, the user is alerted before returning.
            if (m_web.Successful == false)
            {
                DisplayAlert("Check NCD", "Failed to retrieve NCD Status", LanguageController.OK);
                return;
            }


        }


    }
}
