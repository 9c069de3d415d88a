/*
 * Shows the details of a sales report passed in by the caller. Each time the page appears, the
 * report's operators fill the list, and tapping a row clears the selection so no row stays
 * highlighted. The print button asks for confirmation, then builds a sales receipt from the same
 * report, renders it and prints it. Any exception along the way is shown in an alert.
 */
using System;
using System.Net.Http;
using Newtonsoft.Json;
using Lanvitec.Security;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmReportSalesDetail : SSContentPage {

        /// <summary>
        /// Set once in the constructor and read by OnAppearing and printing, so a null report
        /// throws as soon as the page appears.
        /// </summary>
        SSSalesReport m_Report;

        // Constructor
        public frmReportSalesDetail(SSSalesReport report) {
            InitializeComponent();            
            m_Report = report;
        }

        // Show the operators of the report
        protected override void OnAppearing() {
            base.OnAppearing();
            lstRecord.ItemsSource = m_Report.Operator;
        }

        // Clear selected item
        void Handle_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e) {
            if (e.Item == null)
                return;          
            ((ListView)sender).SelectedItem = null;
        }

        /// <summary>
        /// Print report
        /// </summary>
        async void cmdPrint_Clicked(object sender, EventArgs e) {
            // If the user declines, the method returns before any receipt is created.
            if (await this.DisplayAlert("Print Report", "Do you want to print this report?", LanguageController.OK, LanguageController.Cancel) == false)
                        return;
            try {
                VMSReceiptSalesReport vmsReceipt = new VMSReceiptSalesReport(m_Report);
                vmsReceipt.OnPrintingCompleted += Receipt_OnPrintingCompleted;
                // Render is called before Print, and an exception from construction, rendering or
                // printing is caught by the alert below.
                vmsReceipt.Render();
                vmsReceipt.Print();
            }
            catch (Exception ex) {
                await this.DisplayAlert("Print Receipt", ex.Message, LanguageController.OK);
            }
        }

        void Receipt_OnPrintingCompleted() {
            
        }
    }
}
