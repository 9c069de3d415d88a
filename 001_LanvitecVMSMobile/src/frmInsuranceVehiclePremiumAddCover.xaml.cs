/*
 * A modal page where the user picks extra covers for an insurance order and enters sums insured.
 * On first appearance it shows the order's vehicle number, owner ID and payable total, and fills
 * the list with clones of the order's applicable extra covers. Confirm validates the selected
 * sum-based covers, then replaces the order's list with the edited entries, sets IsSubmitted and
 * closes the page. Cancel closes the page without writing anything back to the order.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmInsuranceVehiclePremiumAddCover : SSContentPage
    {
		SSInsuranceOrder m_Order;

        public SSInsuranceOrder InsuranceOrder { get { return m_Order; } }

		/// <summary>
		/// Bound to the list view; the order's own list is not changed until Confirm copies these
		/// entries back.
		/// </summary>
		ObservableCollection<SSInsuranceVehiclePremiumExtraCover> m_LstExtraCovers = new ObservableCollection<SSInsuranceVehiclePremiumExtraCover>();

        public frmInsuranceVehiclePremiumAddCover(SSInsuranceOrder order)
        {
            m_Order = order;
            InitializeComponent();
        }

        protected override void OnAppearingOnce()
        {
            base.OnAppearingOnce();

            lblVehicleNumber.Text = m_Order.VehicleNumber;
            lblOwnerID.Text = m_Order.OwnerID;

            NVPayable.Value = "MYR " + m_Order.TotalPayable.ToString(SSFormat.FORMAT_CURRENCY_DECIMAL);

            ConvertList();
            lstExtraCover.ItemsSource = m_LstExtraCovers;
        }

        private void txtSum_TextChanged(object sender, TextChangedEventArgs e)
        {
            viewEntry entFeature = (viewEntry)sender;

            // Hidden entries are not checked.
            if (!entFeature.IsVisible) return;

            entFeature.ResetBackgroundColor();

            // Blank text is accepted here; only non-blank text that fails to parse as a decimal
            // marks the entry with Error.
            if (e.NewTextValue.Trim().Length > 0)
            {
                decimal myVal = 0;

                if (!decimal.TryParse(e.NewTextValue, out myVal))
                    entFeature.Error();
            }
        }

        void lstExtraCover_ItemTapped(object sender, ItemTappedEventArgs e)
        {
			if (e.Item == null) return;
			((SSListView)sender).SelectedItem = null;
        }

        void cmdCancel_Clicked(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }

        void cmdConfirm_Clicked(object sender, EventArgs e)
        {
			if (!ValidateInput()) return;

			AddExtraCover();
			IsSubmitted = true;
            Navigation.PopModalAsync();
        }

		bool ValidateInput()
		{
			// Returns at the first failing cover, so only one alert shows and covers after it keep
			// their previous IsError.
			for (int i = 0; i < m_LstExtraCovers.Count; i++)
			{
				SSInsuranceVehiclePremiumExtraCover extraCover = m_LstExtraCovers[i];
				extraCover.IsError = false;

				if (extraCover.IsSelected && extraCover.IsSum)
				{
					if (extraCover.SumInsured <= 0)
					{
						extraCover.IsError = true;
						DisplayAlert(Title, extraCover.ExtraCoverDescription + " value must be greater than 0.", LanguageController.OK);
						return false;
					}

					// For example, 250 % 100 = 50 and 300.5 % 100 = 0.5 are rejected, while 300 %
					// 100 = 0 passes.
					if (extraCover.SumInsured % 100 > 0)
					{
						extraCover.IsError = true;
						DisplayAlert(Title, extraCover.ExtraCoverDescription + " value must be multiplcation of 100. (Ex. 300, 500)", LanguageController.OK);
						return false;
					}
				}
			}

            return true;
		}

		void AddExtraCover()
		{
            // Every entry is copied back, including unselected ones, each carrying its own
            // IsSelected flag.
            m_Order.ApplicableExtraCovers.Clear();

            for (int i = 0; i < m_LstExtraCovers.Count; i++)
                m_Order.ApplicableExtraCovers.Add(m_LstExtraCovers[i]);
		}

		void ConvertList()
		{
			m_LstExtraCovers.Clear();

			for (int i = 0; i < m_Order.ApplicableExtraCovers.Count; i++)
				m_LstExtraCovers.Add((SSInsuranceVehiclePremiumExtraCover)m_Order.ApplicableExtraCovers[i].Clone());
		}
    }
}
