/*
 * Shows a read-only premium summary for the insurance order passed in by the caller. When the page
 * first appears, it copies the vehicle, owner, sum insured, policy period and premium breakdown
 * into labels. It hides the premium and payable sections when nothing is payable, and builds one
 * grid entry per extra cover. The OK button and the hardware back button both leave by popping the
 * modal navigation stack.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmInsuranceVehiclePremiumSummary : SSContentPage
    {
        /// <summary>
        /// Set by the constructor and read by both loading methods; it is not null-checked, so a
        /// null order fails when the page first appears.
        /// </summary>
        private SSInsuranceOrder m_order = null;

        public frmInsuranceVehiclePremiumSummary(SSInsuranceOrder order)
        {
            InitializeComponent();

            m_order = order;
        }

        protected override void OnAppearingOnce()
        {
            base.OnAppearingOnce();
            LoadInformation();
        }

        /// <summary>
        /// Returning true consumes the back press so default navigation does not also run; QuitForm
        /// does the pop instead.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            QuitForm();
            return true;
        }

        private void cmdOK_Clicked(object sender, EventArgs e)
        {
            QuitForm();
        }

        private void LoadInformation()
        {
            lblVehicleNumber.Text = m_order.VehicleNumber;
            lblOwnerID.Text = m_order.OwnerID;

            NVSumInsured.Value = "MYR " + Convert.ToDecimal(m_order.MarketValue).ToString(SSFormat.FORMAT_CURRENCY_DECIMAL);
           
            // The extra cover value is always written, but its panel is visible only when the
            // total is above zero.
            pnlExtraCover.IsVisible = m_order.Premium.TotalExtraCoverPremium > 0;
            NVExtraCover.Value = m_order.Premium.TotalExtraCoverPremium.ToString(SSFormat.FORMAT_CURRENCY_DECIMAL);

            // The end date is one year after the start, minus one day, so a policy starting on 15
            // March ends on 14 March of the following year.
            NVPolicyPeriod.Value = m_order.PolicyStartDate.ToString("yyyy MMM dd") + " ~ " + m_order.PolicyStartDate.AddYears(1).AddDays(-1).ToString("yyyy MMM dd");

            NVBasicPremium.Value = "MYR " + m_order.Premium.BasicPremium.ToString(SSFormat.FORMAT_CURRENCY_DECIMAL);

            // The "#0" format shows no decimals, and a zero rate still prints as "0%".
            NVNCD.Value = m_order.Premium.NCDPercentage.ToString("#0") + "%";

            NVNCDAmount.Value = "MYR " + m_order.Premium.NCDAmount.ToString(SSFormat.FORMAT_CURRENCY_DECIMAL);
            NVGSTAmount.Value = "MYR " + m_order.Premium.GSTAmount.ToString(SSFormat.FORMAT_CURRENCY_DECIMAL);
            NVStampDuty.Value = "MYR " + m_order.Premium.StampDutyAmount.ToString(SSFormat.FORMAT_CURRENCY_DECIMAL);
            NVPayable.Value = "MYR " + m_order.TotalPayable.ToString(SSFormat.FORMAT_CURRENCY_DECIMAL);

            // With a total payable of zero or less, both the premium layout and the payable frame
            // are hidden.
            layoutPremium.IsVisible = m_order.TotalPayable > 0;

            FramePayable.IsVisible = layoutPremium.IsVisible;

            AddExtraCoverToLayout();
        }

        private void AddExtraCoverToLayout()
        {
            layoutExtraCover.Children.Clear();

            // One grid holds every cover: column 0 has an asterisk, column 1 has the stretching
            // description, and column 2 has the premium aligned to the end.
            Grid grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            
            // The row counter is kept apart from x because a cover with a sum insured uses two
            // rows.
            int i = 0;
            for (int x = 0; x < m_order.Premium.ExtraCovereds.Count; x++)
            {
                // If a cover's code has no match in ExtraCovers, the description lookup throws
                // before anything is added, so that cover is skipped without taking a row.
                try
                {
                    SSInsuranceVehiclePremiumExtraCovered extracover = m_order.Premium.ExtraCovereds[x];

                    SSLabel CoverDescription = new SSLabel();
                    CoverDescription.Text = m_order.Premium.ExtraCovers.Find(p => p.ExtraCoverCode == extracover.ExtraCoverCode).ExtraCoverDescription;
                    CoverDescription.FontSize = 15;
                    CoverDescription.TextColor = Color.DarkRed;
                    CoverDescription.HorizontalOptions = LayoutOptions.FillAndExpand;

                    grid.Children.Add(new SSLabel
                    {
                        Text = "*",
                        FontSize = 15,
                        TextColor = Color.DarkRed
                    }, 0, i);

                    grid.Children.Add(CoverDescription, 1, i);                    

                    if (Convert.ToDecimal(extracover.Premium) > 0)
                    {
                        grid.Children.Add(new SSLabel
                        {
                            Text = "MYR " + extracover.Premium.ToCurrency(true),
                            HorizontalOptions = LayoutOptions.End,
                            TextColor = Color.DarkRed,
                            FontSize = 15,
                            FontAttributes = FontAttributes.Bold
                        }, 2, i);
                    }

                    // The sum insured goes on its own smaller row, spanning the description and
                    // premium columns.
                    if (Convert.ToDecimal(extracover.SumInsured) > 0)
                    {
                        i++;

                        SSLabel SumInsured = new SSLabel
                        {
                            Text = "Sum Insured MYR " + extracover.SumInsured.ToCurrency(true),
                            HorizontalOptions = LayoutOptions.Start,
                            TextColor = Color.Black,
                            FontSize = 11,
                            FontAttributes = FontAttributes.None
                        };

                        grid.Children.Add(SumInsured, 1, i);
                        Grid.SetColumnSpan(SumInsured, 2);
                    }

                    i++;
                    // The grid is attached on the first cover that succeeds, and the Contains
                    // check stops it being added again on later passes.
                    if (!layoutExtraCover.Children.Contains(grid))
                        layoutExtraCover.Children.Add(grid);
                }
                catch { }
            }

            // The frame is shown whenever the list is non-empty, even if every cover was skipped.
            FrameExtraCover.IsVisible = m_order.Premium.ExtraCovereds.Count > 0;
        }

        private void QuitForm()
        {
            // The animated pop is started but not awaited.
            Navigation.PopModalAsync(true);
        }
    }
}
