/*
 * Shows one top-up record's details, lets the user print, copy or share them, and polls a status
 * web service while the top-up is still unfinished. On first appearance the labels are filled from
 * the record and a status check starts if the status is "P" or "N". When a check completes, the
 * first returned record's status, info and error are copied into the shown record, the page is
 * redrawn, and another check is scheduled two seconds later while the status is still "P".
 * m_IsAppearning is cleared when the page disappears, so later completions neither update the page
 * nor continue polling.
 */
using System;

using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Lanvitec.VMS.Base;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmFlexiDetail : SSContentPage
    {
        /// <summary>
        /// Record shown on the page; its status, info and error fields are overwritten in place
        /// each time a status check returns a record.
        /// </summary>
        SSTopupHistory Topup;
        /// <summary>
        /// Request from the latest check; each check replaces it, and the completion handler reads
        /// its results from here.
        /// </summary>
        SSWebServiceTopupStatus m_TopupStatus;

        public frmFlexiDetail(SSTopupHistory History)
        {
            InitializeComponent();
            Topup = History;
        }

        /// <summary>
        /// Set to false in OnDisappearing; the completion handler then returns at once, which stops
        /// both page updates and the polling chain.
        /// </summary>
        bool m_IsAppearning = true;
        protected override void OnAppearingOnce()
        {
            base.OnAppearingOnce();

            SSNotice.Notice(this, "NOTICE_TOPUPSTATUS_AUTO_REFRESH", "Topup Status", "Topup status will be refreshed automatically");

            LoadInfo();
            CheckStatus();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            m_IsAppearning = false;
        }

        async void cmdPrint_Clicked(object sender, EventArgs e)
        {
            // Nothing is printed unless the user confirms; any exception from building, rendering
            // or printing the receipt is shown as an alert.
            var Result = await DisplayAlert("Print Receipt", "Do you want to print this receipt?", LanguageController.OK, LanguageController.Cancel);
            if (Result == false)
            {
                return;
            }

            try
            {
                VMSReceiptFlexi Receipt = new VMSReceiptFlexi(Topup);
                Receipt.OnPrintingCompleted += new VMSReceiptBase.DelegatePrintingCompleted(Receipt_OnPrintingCompleted);
                Receipt.Render();
                Receipt.Print();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Print Receipt", ex.Message, LanguageController.OK);
            }
        }

        void cmdCopy_Clicked(object sender, EventArgs e)
        {
            SSClipboard.CopyToClipboard(this, GetShareText());
        }

        void cmdShare_Clicked(object sender, EventArgs e)
        {
            SSSharing.ShareText(GetShareText());
        }

        void Receipt_OnPrintingCompleted()
        {
        }
        
        /// <summary>
        /// Called on first appearance and again after every status update; the logo is set only
        /// while empty, so a reload does not reset it.
        /// </summary>
        void LoadInfo()
        {
            SSOperatorResource OperatorResource = new SSOperatorResource(OperatorType.Unknown);
            if (imgLogo.Source == null)
            {
                imgLogo.Source = Topup.Image;
            }
            lblName.Text = OperatorResource.GetNameByOperator(Topup.Code);
            NVTime.Value = Topup.Time;
            NVNumber.Value = Topup.Number;
            NVAmountRM.Value = "RM " + VMSConvert.ConvertToCurrencyString(Topup.Amount, true);
            NVDenom.Value = Topup.AmountWithCurrency;
            NVStatus.Value = Topup.StatusDescription;
            NVTopupInfo.Value = Topup.TopupInfo;
            // A blank or whitespace-only info value hides the whole info panel.
            pnlTopupInfo.IsVisible = Topup.TopupInfo.Trim().Length > 0;
            NVError.Value = Topup.ErrorMessage.Trim();
            NVError.IsVisible = Topup.HasError;

            // Case-insensitive, so "pln" also relabels the info row.
            if (string.Compare(Topup.DenomType, "PLN", true) == 0)
            {
                NVTopupInfo.Property = "PLN Pin";
            }
            
            // The record's colour is parsed as a hex string; a parse failure is swallowed and the
            // current background stays.
            try
            {
                ChangeBackgroundColor(Color.FromHex(Topup.Color));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Cross-fade: the rear view takes the new colour, the front view fades out over 2000 ms,
        /// then takes the same colour and becomes opaque again in 1 ms. The continuation is
        /// marshalled to the main thread before touching the views.
        /// </summary>
        void ChangeBackgroundColor(Color clrBack)
        {
            viewBackTemp.BackgroundColor = clrBack;
            viewBack.FadeTo(0, 2000).ContinueWith(result =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    viewBack.BackgroundColor = clrBack;
                    viewBack.FadeTo(1, 1);
                });
            });
        }

        /// <summary>
        /// For example, "Flexi 10" yields an Amount line without a Denomination line, "RM10" only a
        /// Denomination line, and "Payment 5" both lines.
        /// </summary>
        string GetShareText()
        {
            string Text = "";

            Text += "\nOperator: " + Topup.Name;
            Text += "\nNumber: " + Topup.Number;
            if (Topup.AmountWithCurrency.ToUpper().Contains("FLEXI") == false)
            {
                Text += "\nDenomination: " + Topup.AmountWithCurrency;
            }
            if (Topup.AmountWithCurrency.ToUpper().Contains("FLEXI".ToUpper()) || Topup.AmountWithCurrency.ToUpper().Contains("PAYMENT".ToUpper()))
            {
                Text += "\nAmount: " + Topup.AmountInRM;
            }
            Text += "\nStatus: " + Topup.StatusAndRemark;

            return Text;
        }

        bool CheckStatus()
        {
            // Only pending ("P") or "N" statuses, in any case, start a request; other statuses
            // leave the page as loaded.
            if (string.Compare(Topup.Status, "P", true) != 0 && string.Compare(Topup.Status, "N", true) != 0)
            {
                return false;
            }

            m_TopupStatus = new SSWebServiceTopupStatus(Topup.GUID);
            m_TopupStatus.OnStarted += new SSWebServiceModule.Started(TopupStatus_OnStarted);
            m_TopupStatus.OnCompleted += new SSWebServiceModule.Complete(TopupStatus_OnCompleted);
            m_TopupStatus.Start();

            return false;
        }

        void TopupStatus_OnStarted()
        {
            imgLoading.IsVisible = true;
        }

        void TopupStatus_OnCompleted()
        {
            if (m_IsAppearning == false)
            {
                return;
            }

            imgLoading.IsVisible = false;
            if (m_TopupStatus.Successful == false)
            {
                return;
            }
            if (m_TopupStatus.Records.Count <= 0)
            {
                return;
            }

            // Only the first returned record is used.
            Topup.Status = m_TopupStatus.Records[0].Status;
            Topup.TopupInfo = m_TopupStatus.Records[0].TopupInfo;
            Topup.ErrorMessage = m_TopupStatus.Records[0].ErrorMessage;
            Topup.PropertyChange();
            LoadInfo();

            if (string.Compare(m_TopupStatus.Records[0].Status, "P", true) == 0)
            {
                // The timer callback returns false, so it fires once; the next check schedules the
                // following one only if the status is still "P".
                Device.StartTimer(new TimeSpan(0, 0, 2), () =>
                {
                    CheckStatus();
                    return false;
                });
            }
        }
    }
}
