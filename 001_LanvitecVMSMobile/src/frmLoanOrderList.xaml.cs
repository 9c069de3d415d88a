/*
 * Shows a loan order list page whose New button opens a loan form as a modal page. CreateLoanOrder
 * builds a loan order that starts with four document media entries.
 */
using Plugin.Media.Abstractions;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmLoanOrderList : SSContentPage
    {
        public frmLoanOrderList()
        {
            // Loads the page's compiled XAML, so the XAML-defined controls are set up before any
            // handler runs.
            InitializeComponent();
        }      

        private void LstRecord_ItemTapped(object sender, ItemTappedEventArgs e)
        {                 
        }

        private void cmdNew_Clicked(object sender, EventArgs e)
        {
            // The returned task is not awaited, so the handler returns while the modal form is
            // still being presented.
            Navigation.PushModalAsync(new frmLoanForm());
        }

        private SSObjectLoanOrder CreateLoanOrder()
        {
            // The collection initializer calls Add on the existing MediaList rather than assigning
            // it, so the loan order's constructor must already have created that list.
            return new SSObjectLoanOrder()
            {
                MediaList =
                {
                    new SSObjectLoanOrderMedia()
                    {
                        // Only the selfie entry sets CameraOption to the front camera; the others
                        // keep the class default.
                        Title = "SSM Form",
                        MediaType = "SSM"
                    },
                    new SSObjectLoanOrderMedia()
                    {
                        Title = "IC",
                        MediaType = "IC"
                    },
                    new SSObjectLoanOrderMedia()
                    {
                        Title = "Selfie with IC",
                        MediaType = "SELFIEIC",
                        CameraOption = CameraDevice.Front
                    },
                    new SSObjectLoanOrderMedia()
                    {
                        Title = "Bank Statement",
                        MediaType = "BANKSTATEMENT"
                    },
                }
            };
        }
    }
}
