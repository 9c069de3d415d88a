/*
 * Shows a list of operators, or the products of one chosen operator, and lets the user open one of
 * them. Each constructor stores its arguments, sets the header title and fills listOperator. The
 * list comes either from the operator passed in or from an SSOperatorResource built for the type.
 * Tapping a row opens frmListFlexiDenom when the row has denominations, and otherwise another
 * frmListFlexi for that row, so the page nests one level per tap. A non-blank m_StrType makes the
 * page open the matching row by itself on first appearing.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
#pragma warning disable RECS0165 // Asynchronous methods should return a Task instead of void
namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmListFlexi : SSContentPage
    {
        /// <summary>
        /// Picks the title and the history page, and is passed on to every page opened from here.
        /// </summary>
        private OperatorType m_OperatorType = OperatorType.Telecoms;
        private SSOperator m_Ops = null;
        /// <summary>
        /// When not blank, names the operator Type to open once the page first appears; it is
        /// matched case-insensitively.
        /// </summary>
        private string m_StrType = "";
        /// <summary>
        /// Filled only when no parent operator is given; otherwise the list shows the parent's
        /// Products instead.
        /// </summary>
        public ObservableCollection<SSOperator> Items = new ObservableCollection<SSOperator>();
        public frmListFlexi(SSOperator ops, OperatorType type,string StrType="")
        {
            InitializeComponent();
            m_Ops = ops; m_OperatorType = type; m_StrType = StrType;
            ChangeTitle(); LoadList();
        }
        /// <summary>
        /// Top-level entry: m_Ops stays null, so LoadList takes the operators from the resource for
        /// this type.
        /// </summary>
        public frmListFlexi(OperatorType type, string StrType="")
        {
            InitializeComponent();
            m_OperatorType = type; m_StrType = StrType;
            ChangeTitle(); LoadList();
        }
        protected override void OnAppearingOnce()
        {
            base.OnAppearingOnce();
            if(m_StrType.Trim().Length>0)
            {
                // Searches whatever LoadList bound to the list; with no match the user gets an
                // alert and stays on this page.
                SSOperator ssOP =( (ObservableCollection<SSOperator>)listOperator.ItemsSource).FirstOrDefault(p => string.Compare(p.Type, m_StrType, true) == 0);
                if (ssOP != null)
                {
                    Navigation.PushModalAsync(new frmListFlexiDenom(ssOP, m_OperatorType));
                }
                else
                {
                    DisplayAlert(Title, "Covid product not exists", LanguageController.OK);
                }
            }
        }

        private void imgHistory_Tapped(object sender, EventArgs e)
        {
            // Telecoms and International share the top-up history; every other type uses the
            // softpin history, opened modally without animation.
            if (m_OperatorType == OperatorType.Telecoms || m_OperatorType == OperatorType.International)
            {
                Navigation.PushModalAsync(new frmTopupHistory(m_OperatorType),false);
            }
            else
            {
                Navigation.PushModalAsync(new frmSoftpinHistory(),false);
            }
        }

        private void ChangeTitle()
        {
            // Telecoms has no branch here, so its title stays as set in the page markup.
            if (m_OperatorType == OperatorType.Softpin)
            {
                viewTop.Title = LanguageController.SoftpinPurchase;
            }
            if(m_OperatorType == OperatorType.GamePin)
            {
                viewTop.Title = LanguageController.GameCenterPinOnly;
            }
            if(m_OperatorType == OperatorType.International)
            {
                viewTop.Title = LanguageController.InternationalTopup;
            }
            if(m_OperatorType == OperatorType.ShoppingVoucher)
            {
                viewTop.Title = LanguageController.ShoppingVoucher;
            }
        }

        private void TopupHistory_Clicked(object sender, EventArgs e)
        {
            if (m_OperatorType == OperatorType.Telecoms || m_OperatorType == OperatorType.International)
            {
                // Unlike the image tap, this pushes the history onto the navigation stack instead
                // of opening it modally.
                Navigation.PushAsync(new frmTopupHistory(m_OperatorType));
            }
            else
            {
                Navigation.PushAsync(new frmSoftpinHistory());
            }
        }

        /// <summary>
        /// Call when one of the operator position on screen press
        /// </summary>
        /// <param name="sender">The list view whose item was tapped</param>
        private void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;

            var selectedOps = (SSOperator)e.Item;

            // Rows with denominations lead to the price list; others open a new level of this page
            // showing their Products. The selection is cleared afterwards so the same row can be
            // tapped again.
            if (selectedOps.Denoms.Count > 0)
            {
                Navigation.PushModalAsync(new frmListFlexiDenom(selectedOps, m_OperatorType), true);
            }
            else
            {
                Navigation.PushModalAsync(new frmListFlexi(selectedOps, m_OperatorType), true);
            }


            ((ListView)sender).SelectedItem = null;
        }
        private void LoadList()
        {
            // m_Ops is set only by the first constructor.
            if (m_Ops == null)
            {
                GetOperatorList();
            }
            else
            {
                listOperator.ItemsSource = m_Ops.Products;
            }
        }
        private void GetOperatorList()
        {
            SSOperatorResource oResouce = new SSOperatorResource(m_OperatorType);
            // Copies each operator into Items in the resource's order before binding the list.
            for (int i = 0; i < oResouce.LstOperator.Count; i++)
            {
                SSOperator ssOp = oResouce.LstOperator[i];
                Items.Add(ssOp);
            }
            listOperator.ItemsSource = Items;
        }
    }
}
