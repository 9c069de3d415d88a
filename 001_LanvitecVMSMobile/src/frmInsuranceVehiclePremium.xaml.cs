/*
 * Shows a vehicle insurance order, gets a premium quote for it from a web service, and lets the
 * user add or drop extra covers before placing the order. On first appearance the order details
 * are filled in and a quote is requested. GetPremium turns the selected applicable extra covers
 * into JSON and starts the request. When the request completes, the quote is copied into the order
 * and the labels and extra-cover rows are rebuilt. Closing a submitted add-cover page, or clearing
 * all covers, triggers a new quote. Confirming sends the same JSON to an order-creation service
 * and, on success, moves on to a summary page.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Lanvitec.Security;
using Newtonsoft.Json;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmInsuranceVehiclePremium : SSContentPage
    {
        /// <summary>
        /// Shared with the add-cover and summary pages; Web_OnCompleted writes the premium,
        /// quotation ID and quotation number into it.
        /// </summary>
        SSInsuranceOrder m_Order;
        /// <summary>
        /// Replaced by each GetPremium call, and Web_OnCompleted reads the premium from whichever
        /// request was created last.
        /// </summary>
        SSWebServiceInsuranceGetVehiclePremiumEx m_Web;
        SSWebServiceInsuranceCreateRequestOrder m_Confirm;
        /// <summary>
        /// Kept after the cover page is pushed so OnAppearing can check whether it was submitted.
        /// </summary>
        frmInsuranceVehiclePremiumAddCover m_FrmCover;

        public frmInsuranceVehiclePremium(SSInsuranceOrder order)
        {
            m_Order = order;
            InitializeComponent();
        }

        protected override void OnAppearingOnce()
        {
            base.OnAppearingOnce();
            DisplayInfo();
            GetPremium();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // OnAppearing also runs when a pushed modal page closes, so a new quote is requested
            // only after the cover page reports a submission.
            if (m_FrmCover != null && m_FrmCover.IsSubmitted)
            {
                GetPremium();
            }
        }

        void cmdCancel_Clicked(object sender, EventArgs e)
        {
            this.Navigation.PopModalAsync();
        }

        void cmdAddExtraCover_Clicked(object sender, EventArgs e)
        {
            m_FrmCover = new frmInsuranceVehiclePremiumAddCover(m_Order);
            this.Navigation.PushModalAsync(m_FrmCover);
        }

        void LstExtraCover_ItemTapped(object sender, ItemTappedEventArgs e)
        {
        }

        void chkExtraCover_Tapped(object sender, EventArgs e)
        {
            // Tapping the row flips the switch, which raises chkExtraCover_Toggled.
            chkExtraCover.IsToggled = !chkExtraCover.IsToggled;
        }

        async void chkExtraCover_Toggled(object sender, ToggledEventArgs e)
        {
            // Adding covers is allowed only while the switch is off, and the button turns gray
            // while disabled.
            cmdAddExtraCover.IsEnabled = !chkExtraCover.IsToggled;
            cmdAddExtraCover.BackgroundColor = cmdAddExtraCover.IsEnabled ? Color.DarkRed : Color.Gray;

            // The prompt appears only when the current quote already has covered extras and the
            // switch has just been turned on. Declining sets the switch back to off, which raises
            // this handler again, re-enables the button and skips the prompt.
            if (m_Order.Premium.ExtraCovereds.Count > 0 && chkExtraCover.IsToggled)
            {
                if (await this.DisplayAlert("Extra Cover", "Checking this option will remove all your selected Extra Cover Items", LanguageController.OK, LanguageController.Cancel) == false)
                {
                    chkExtraCover.IsToggled = false;
                    return;
                }
                else
                {
                    RemoveAllExtraCovers();
                }
            }
        }
        async void cmdConfirm_Clicked(object sender, EventArgs e)
        {
            if (await DisplayAlert(this.Title, "Are you sure to proceed?", "Yes", "No"))
            {
                ConfirmOrder();
            }
        }

        private void DisplayInfo()
        {
            lblVehicleNumber.Text = m_Order.VehicleNumber;
            lblOwnerID.Text = m_Order.OwnerID;
            NVBrand.Value = m_Order.Brand.Brand;
            // Falls back to ModelName when the NCD model is empty or only whitespace.
            NVModel.Value = m_Order.NCD.VehicleModel.Trim().Length > 0 ? m_Order.NCD.VehicleModel : m_Order.ModelName;
            NVCC.Value = m_Order.VehicleCC;
            NVChassisNo.Value = m_Order.ChassisNumber;
            NVEngineNumber.Value = m_Order.EngineNumber;
            NVMakeYear.Value = m_Order.MakeYear;
            NVSumInsured.Value = "MYR " + Convert.ToDecimal(m_Order.MarketValue).ToString(SSFormat.FORMAT_CURRENCY_DECIMAL);
            // The end date is one year after the start, minus one day, so the period ends the day
            // before the start's anniversary.
            NVPolicyPeriod.Value = m_Order.PolicyStartDate.ToString("yyyy MMM dd") + " ~ " + m_Order.PolicyStartDate.AddYears(1).AddDays(-1).ToString("yyyy MMM dd");
        }

        private string GenerateJSON()
        {
            // Only items marked IsSelected are included, so with nothing selected an object with
            // an empty CoverItems list is serialized.
            SSInsuranceExtraCover Objects = new SSInsuranceExtraCover();
            for (int I = 0; I < m_Order.ApplicableExtraCovers.Count; I++)
            {
                SSInsuranceVehiclePremiumExtraCover item = m_Order.ApplicableExtraCovers[I];
                if (item.IsSelected) { Objects.CoverItems.Add(AddExtraCoverItem(item.ExtraCoverCode, item.ExtraCoverDescription, item.SumInsured)); }
            }
            return JsonConvert.SerializeObject(Objects);
        }

        private void RemoveAllExtraCovers()
        {
            // Every selection is cleared, and then a new quote is requested, so the premium no
            // longer includes any extra cover.
            for (int I = 0; I < m_Order.ApplicableExtraCovers.Count; I++)
            {
                m_Order.ApplicableExtraCovers[I].IsSelected = false;
            }

            GetPremium();
        }

        /// <summary>
        /// Each item gets the same one-year period that DisplayInfo shows for the policy.
        /// </summary>
        private SSInsuranceExtraCoverItem AddExtraCoverItem(string StrCode, string StrDesc, int IntSumInsured)
        {
            SSInsuranceExtraCoverItem item = new SSInsuranceExtraCoverItem();
            item.Code = StrCode;
            item.Description = StrDesc;
            item.SumInsured = IntSumInsured;
            item.EffectiveDate = m_Order.PolicyStartDate;
            item.ExpiryDate = m_Order.PolicyStartDate.AddYears(1).AddDays(-1);
            return item;
        }

        private void GetPremium()
        {
            string StrExtraCover = GenerateJSON();
            m_Web = new SSWebServiceInsuranceGetVehiclePremiumEx(m_Order, StrExtraCover);
            // The handlers are attached to a new service object on every call.
            m_Web.OnStarted += Web_OnStarted;
            m_Web.OnCompleted += Web_OnCompleted;
            m_Web.Start();
        }

        private void Web_OnStarted()
        {
            ProgressDialog.ShowDialog("Getting Premium..");
        }

        private void Web_OnCompleted()
        {
            // The quote replaces the order's premium, and the response's applicable covers are
            // passed to the order, where GenerateJSON later reads selections.
            m_Order.Premium = m_Web.Premium;
            m_Order.AddExtraCover(m_Web.Premium.ApplicableExtraCovers);
            // A missing GUID or quotation number is stored as an empty string.
            m_Order.QuotationID = m_Web.Premium.QuotationGUID == null ? "" : m_Web.Premium.QuotationGUID;
            m_Order.QuotationNo = m_Web.Premium.QuotationNo == null ? "" : m_Web.Premium.QuotationNo;

            NVExtraCover.Value = "MYR " + m_Order.Premium.TotalExtraCoverPremium.ToCurrency(true);
            // The total-extra-cover panel is shown only when that total is above zero.
            pnlExtraCover.IsVisible = m_Order.Premium.TotalExtraCoverPremium > 0;

            AddExtraCoverToLayout();
            
            NVBasicPremium.Value = "MYR " + m_Web.Premium.BasicPremium.ToCurrency(true);
            NVNCD.Value = m_Web.Premium.NCDPercentage.ToString("#0") + "%";
            NVNCDAmount.Value = "MYR " + m_Web.Premium.NCDAmount.ToCurrency(true);
            NVGSTAmount.Value = "MYR " + m_Order.Premium.GSTAmount.ToCurrency(true);
            NVStampDuty.Value = "MYR " + m_Order.Premium.StampDutyAmount.ToCurrency(true);
            NVPayable.Value = "MYR " + m_Order.TotalPayable.ToCurrency(true);

            // Each section is hidden when its amount is zero, for example a zero basic premium
            // hides the premium breakdown.
            layoutPremium.IsVisible = m_Order.Premium.BasicPremium > 0;
            frameAmount.IsVisible = m_Order.TotalPayable > 0;
            ProgressDialog.Hide();
        }

        private void AddExtraCoverToLayout()
        {
            // The rows are rebuilt from scratch in a new grid on every quote.
            layoutExtraCover.Children.Clear();
            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            int row = 0;
            // Each covered item takes one row with a marker, its description and its premium if
            // that premium is above zero. It takes a second row with its sum insured if that is
            // above zero. For example, if only the first of two items has a sum insured, the first
            // item uses rows 0 and 1 and the second uses row 2.
            for (int I = 0; I < m_Order.Premium.ExtraCovereds.Count; I++)
            {
                try
                {
                    SSInsuranceVehiclePremiumExtraCovered ec = m_Order.Premium.ExtraCovereds[I];
                    // The description is found by matching the code in ExtraCovers. When no cover
                    // matches, this throws before anything is added, and the empty catch skips the
                    // item without advancing the row.
                    var lblDesc = new SSLabel
                    {
                        Text = m_Order.Premium.ExtraCovers.Find(p => p.ExtraCoverCode == ec.ExtraCoverCode).ExtraCoverDescription,
                        FontSize = 15,
                        TextColor = Color.DarkRed,
                        HorizontalOptions = LayoutOptions.FillAndExpand
                    };

                    grid.Children.Add(new SSLabel { Text = "*", FontSize = 15, TextColor = Color.DarkRed }, 0, row);
                    grid.Children.Add(lblDesc, 1, row);

                    if (Convert.ToDecimal(ec.Premium) > 0)
                    {
                        grid.Children.Add(new SSLabel { Text = "MYR " + ec.Premium.ToCurrency(true), HorizontalOptions = LayoutOptions.End, TextColor = Color.DarkRed, FontSize = 15, FontAttributes = FontAttributes.Bold }, 2, row);
                    }

                    if (Convert.ToDecimal(ec.SumInsured) > 0)
                    {
                        row += 1;
                        var lblSumInsured = new SSLabel
                        {
                            Text = "Sum Insured MYR " + ec.SumInsured.ToCurrency(true),
                            HorizontalOptions = LayoutOptions.Start,
                            TextColor = Color.Black,
                            FontSize = 11,
                            FontAttributes = FontAttributes.None
                        };
                        grid.Children.Add(lblSumInsured, 1, row);
                        // The sum-insured line spans the description and premium columns.
                        Grid.SetColumnSpan(lblSumInsured, 2);
                    }

                    row += 1;
                    // The grid is added once, with the first item that succeeds. If every item is
                    // skipped, the grid is never shown.
                    if (!layoutExtraCover.Children.Contains(grid))
                    {
                        layoutExtraCover.Children.Add(grid);
                    }
                }
                catch { }
            }
            // The frame is shown whenever the quote has covered items, even if all of their rows
            // were skipped.
            FrameExtraCover.IsVisible = m_Order.Premium.ExtraCovereds.Count > 0;
        }

        private void ConfirmOrder()
        {
            // The JSON is built from the current selections, the same way GetPremium builds it, so
            // the order carries the covers that were quoted.
            string StrExtraCover = GenerateJSON();
            m_Confirm = new SSWebServiceInsuranceCreateRequestOrder(m_Order, StrExtraCover);
            m_Confirm.OnStarted += m_Confirm_OnStarted;
            m_Confirm.OnCompleted += m_Confirm_OnCompleted;
            m_Confirm.Start();
        }

        private void m_Confirm_OnStarted()
        {
            ProgressDialog.ShowDialog(LanguageController.Loading);
        }

        private void m_Confirm_OnCompleted()
        {
            // The progress dialog is closed before an error alert can appear.
            ProgressDialog.Hide();

            if (m_Confirm.Successful == false)
            {
                DisplayAlert(Title, m_Confirm.Status, LanguageController.OK);
                return;
            }

            // Modal pages are popped back to the frmInsuranceMenu page, and then the summary is
            // pushed with the same order object.
            SSNavigationPage.PopModalPageToPage(this.Navigation, p => p is frmInsuranceMenu);
            this.Navigation.PushModalAsync(new frmInsuranceVehiclePremiumSummary(m_Order));
        }
    }
}
