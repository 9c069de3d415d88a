/*
 * Shows the details of one insurance order history record given to the constructor, filling labels
 * and name-value fields and adding one row per extra cover. From this page the user can copy or
 * share a short text summary, open a sheet listing the order's quotations and open a confirmation
 * page for one of them, download the cover note, or cancel the order. Download and cancel each
 * create a web service object kept in a field, hook its started and completed events to show and
 * hide a progress dialog, then start it. The completed handler reads the result back from that
 * same field.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmInsuranceOrderDetail : SSContentPage
    {
        /// <summary>
        /// The order being shown, set once in the constructor. LoadInfo and all the button handlers
        /// read it.
        /// </summary>
        SSInsuranceOrderHistory m_order;
        /// <summary>
        /// Kept in a field so Cover_OnCompleted can read Successful, Status and Record from the
        /// instance that raised the event. Each download click replaces it with a new instance.
        /// </summary>
        SSWebServiceInsuranceGetCoverNote m_Cover;
        SSWebServiceInsuranceCancelRequestOrder m_Cancel;

        public frmInsuranceOrderDetail(SSInsuranceOrderHistory order)
        {
            InitializeComponent();

            m_order = order;

            // Must run after InitializeComponent, because it writes into the controls that call
            // creates, and after m_order is assigned, because it reads from it.
            LoadInfo();
        }

        protected override void OnAppeared()
        {
            base.OnAppeared();

            // Animates the quotation sheet to vertical offset 0 over 250 ms each time the page
            // appears.
            HideActionSheet();
        }

        protected override bool OnBackButtonPressed()
        {
            // While the quotation sheet is open, Back only closes it. Returning true consumes the
            // press, so the page stays open.
            if (sheetAction.IsVisible)
            {
                sheetAction.Close();
                return true;
            }
            else
                return base.OnBackButtonPressed();
        }

        private async void cmdPrint_Clicked(object sender, EventArgs e)
        {
            await base.DisplayAlert("Print Receipt", "Do you want to print this receipt?", LanguageController.OK, LanguageController.Cancel);
        }

        private void cmdCopy_Clicked(object sender, EventArgs e)
        {
            SSClipboard.CopyToClipboard(this, GetShareText());
        }

        private void cmdShare_Clicked(object sender, EventArgs e)
        {
            SSSharing.ShareText(GetShareText());
        }

        private void cmdQuotation_Clicked(object sender, EventArgs e)
        {
            // Binds the list to the order's quotations each time, just before the sheet is shown.
            lstQuotation.ItemsSource = m_order.Quotations;
            sheetAction.Show();
        }

        private void cmdDownload_Clicked(object sender, EventArgs e)
        {
            DownloadCoverNote(m_order.ID);
        }

        private async void cmdCancel_Clicked(object sender, EventArgs e)
        {
            if (await base.DisplayAlert("Cancel Order", "Are you sure you want to cancel this order?",LanguageController.OK, LanguageController.Cancel))
            {
                CancelOrder(m_order.ID);
            }
        }

        private void lstQuotation_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // A tap that carries no item is ignored.
            if (e.Item == null) return;

            SSInsuranceRequestOrderQuotation quotation = (SSInsuranceRequestOrderQuotation)e.Item;

            frmInsuranceOrderConfirm dlg = new frmInsuranceOrderConfirm(m_order, quotation);

            // Opens the confirmation page modally for the tapped quotation together with this
            // order. Clearing the selection afterwards keeps the row from staying highlighted.
            Navigation.PushModalAsync(dlg);

            ((ListView)sender).SelectedItem = null;
        }

        private void Receipt_OnPrintingCompleted()
        {

        }

        private void LoadInfo()
        {
            lblVehicleNumber.Text = m_order.VehicleNumber;
            lblOwnerID.Text = m_order.OwnerID;

            NVReferenceCode.Value = m_order.ReferenceCode;
            NVTime.Value = m_order.DateTime.ToString(SSFormat.FORMAT_DATETIME);
            NVNVehicleBrand.Value = m_order.Brand;
            NVNVehicleModel.Value = m_order.Model;
            NVMakeYear.Value = m_order.YearMake.ToString();
            NVCC.Value = m_order.CC.ToString();
            NVChassisNo.Value = m_order.ChassisNumber;
            NVEngineNo.Value = m_order.EngineNumber;
            NVNCD.Value = m_order.NCD.ToString();


            NVSumInsured.Value = m_order.SumInsured.ToCurrency(true);
            NVStatus.Value = m_order.StatusDescription;

            CreateExtraCoverItem();

            // Button visibility is set only here, from the loaded order. Quotations shows when
            // there is at least one quotation. Download shows when the cover note code is not
            // blank after trimming, so a code of "  " hides it. Cancel follows the order's
            // CanCancel flag.
            cmdQuotation.IsVisible = m_order.Quotations.Count > 0;
            cmdDownload.IsVisible = m_order.CoverNote.Code.Trim().Length > 0;
            cmdCancel.IsVisible = m_order.CanCancel;
        }

        /// <summary>
        /// Puts a newline before every field, so the text starts with a line break, for example
        /// "\nType: X\nReference: Y..." and so on through Status.
        /// </summary>
        private string GetShareText()
        {
            string s = "";

            s += string.Concat("\nType: ", m_order.OrderType);
            s += string.Concat("\nReference: ", m_order.ReferenceCode);
            s += string.Concat("\nVehcile No. : ", m_order.VehicleNumber);
            s += string.Concat("\nID: ", m_order.OwnerID);
            s += string.Concat("\nStatus: ", m_order.StatusDescription);

            return s;
        }

        private void CreateExtraCoverItem()
        {
            // The extra cover panel is hidden when there are no items. The loop adds one row per
            // item, in list order.
            frmExtraCover.IsVisible = m_order.ExtraCovers.Count > 0;

            for (int i = 0; i < m_order.ExtraCovers.Count; i++)
            {
                AddExtraCoverItemControl(m_order.ExtraCovers[i]);
            }
        }

        /// <summary>
        /// Builds one horizontal row with the description expanding on the left and the amount
        /// aligned to the right, both at font size 15, and appends it to the panel.
        /// </summary>
        private void AddExtraCoverItemControl(SSInsuranceExtraCoverItem item)
        {
            SSLabel description = new SSLabel();
            description.FontSize = 15;
            description.Text = item.Description;
            description.HorizontalOptions = LayoutOptions.StartAndExpand;

            SSLabel amount = new SSLabel();
            amount.FontSize = 15;
            amount.Text = item.SumInsured.ToCurrency(false);
            amount.HorizontalOptions = LayoutOptions.End;


            StackLayout layout = new StackLayout();
            layout.Padding = 5;
            layout.Orientation = StackOrientation.Horizontal;
            
            layout.Children.Add(description);
            layout.Children.Add(amount);

            pnlExtraCover.Children.Add(layout);
        }

        private void HideActionSheet()
        {
            sheetAction.TranslateTo(sheetAction.X, 0, 250);
        }

        #region "Web Service"
        private void DownloadCoverNote(string StrID)
        {
            // Each download builds a fresh service object for the order ID and subscribes this
            // page's handlers to it before starting it.
            m_Cover = new SSWebServiceInsuranceGetCoverNote(StrID);

            m_Cover.OnStarted += Cover_OnStarted;
            m_Cover.OnCompleted += Cover_OnCompleted;

            m_Cover.Start();
        }

        private void Cover_OnStarted()
        {
            ProgressDialog.ShowDialog("Downloading..");
        }

        private void Cover_OnCompleted()
        {
            ProgressDialog.Hide();

            // On failure, shows the service's Status message under the page title.
            if (!m_Cover.Successful)
            {
                DisplayAlert(Title, m_Cover.Status, LanguageController.OK);
            }
            else
            {
                // Content shorter than 10 characters, such as an empty string, is reported as a
                // failed download. Otherwise the content is decoded from Base64, saved under the
                // record's file name, and opened through the platform launcher using its stored
                // path.
                if (m_Cover.Record.FileContent.Length < 10)
                {
                    DisplayAlert("Cover Note", "Failed to download Cover note",  LanguageController.OK);
                }
                else
                {
                    byte[] bytePDF;

                    bytePDF = Convert.FromBase64String(m_Cover.Record.FileContent);

                    SSSetting.SaveFile(m_Cover.Record.FileName, bytePDF);
                    string filePath = SSSetting.GetFileLocation(m_Cover.Record.FileName, "");

                    Launcher.OpenAsync(new OpenFileRequest("Cover Note", new ReadOnlyFile(filePath)));
                }
            }
        }

        private void CancelOrder(string StrID)
        {
            // Like the download, each cancel creates its own service object for the order ID and
            // wires the handlers before starting it.
            m_Cancel = new SSWebServiceInsuranceCancelRequestOrder(StrID);

            m_Cancel.OnStarted += Cancel_OnStarted;
            m_Cancel.OnCompleted += Cancel_OnCompleted;

            m_Cancel.Start();
        }

        private void Cancel_OnStarted()
        {
            ProgressDialog.ShowDialog("Please wait..");
        }

        private void Cancel_OnCompleted()
        {
            ProgressDialog.Hide();

            // On failure, shows the service's Status. On success, reports the cancellation and
            // closes this modal page.
            if (!m_Cancel.Successful)
            {
                DisplayAlert("Cancel Order", m_Cancel.Status, LanguageController.OK);
            }
            else
            {
                DisplayAlert("Cancel Order", "Order Cancelled", LanguageController.OK);

                Navigation.PopModalAsync();
            }
        }
        #endregion
    }
}
