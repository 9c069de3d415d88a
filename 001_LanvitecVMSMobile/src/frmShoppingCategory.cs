/*
 * Lists shopping categories and opens a page for the one tapped. The constructor copies the
 * categories from a new SSShoppingResource into Items and binds them to listCategory. Taps are
 * routed by category code.
 */
using static Lanvitec.VMS.Mobile.SSShopping;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmShoppingCategory : SSContentPage
    {
        public ObservableCollection<SSShoppingCategory> Items = new ObservableCollection<SSShoppingCategory>();

        public frmShoppingCategory()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which sets listCategory before it is bound here.
            GetShoppingList();
        }

        void Handle_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;

            SSShoppingCategory item = (SSShoppingCategory)e.Item;

            // The compare ignores case, so "mcash" also opens the QR payment page; any other code
            // opens the product page.
            if(string.Compare(item.Code,"MCASH", true) == 0)
            {
                Navigation.PushAsync(new frmQRPayment(item), true);
            }
            else
            {
                Navigation.PushAsync(new frmShoppingProduct(item));
            }

            ((ListView)sender).SelectedItem = null; 
        }

        void GetShoppingList()
        {
            SSShoppingResource ssRes = new SSShoppingResource();

            for (int i = 0; i < ssRes.Categories.Count; i++)
            {
                SSShoppingCategory ssCat = ssRes.Categories[i];

                Items.Add(ssCat);
            }

            listCategory.ItemsSource = Items;
        }
        
    }
}
