/*
 * Report menu page whose three button handlers each pass one report type to a shared helper, which
 * opens the sales report page for that type as an animated modal page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmReport : SSContentPage
    {
        public frmReport()
        {
            InitializeComponent();
        }

        void Flexi_Clicked(System.Object sender, System.EventArgs e)
        {
            PushToSalesReport(ReportType.Flexi);
        }

        void Softpin_Clicked(System.Object sender, System.EventArgs e)
        {
            PushToSalesReport(ReportType.Softpin);
        }

        void BillPayment_Clicked(System.Object sender, System.EventArgs e)
        {
            PushToSalesReport(ReportType.Bill);
        }

        /// <summary>
        /// Every handler routes through here, so the page is always created with the chosen type
        /// and shown modally.
        /// </summary>
        void PushToSalesReport(ReportType type)
        {
            // The returned task is not awaited, so the handler returns at once.
            this.Navigation.PushModalAsync(new frmReportSales(type), true);
        }
    }
}
