/*
 * Lists the products of one shopping category on a page titled with the category name, and opens a
 * detail page for a tapped product. The constructor loads the list before setting the title, and
 * both steps need a category with a name and an item list.
 */
using System;
using System.Collections.ObjectModel;
using Lanvitec.VMS.Mobile;
using static Lanvitec.VMS.Mobile.SSShopping;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmShoppingProduct : SSContentPage
    {
        SSShopping.SSShoppingCategory m_category;

        public ObservableCollection<SSShoppingProduct> Items = new ObservableCollection<SSShoppingProduct>();

        public frmShoppingProduct(SSShoppingCategory category)
        {
            InitializeComponent();

            m_category = category;
            GetProductList();
            ChangeTitle();
        }

        void ChangeTitle()
        {
            Title = m_category.Name;
        }

        async void Handle_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;

            // The push is awaited, and then the selection is cleared so the row is not left
            // highlighted on return.
            await Navigation.PushAsync(new frmShoppingProductDetail((SSShoppingProduct)e.Item));
            ((ListView)sender).SelectedItem = null;
        }

        void GetProductList()
        {
            // Items are copied one by one, so products added to the category afterwards do not
            // appear on this page.
            for(int i=0;i < m_category.Items.Count;i++)
            {
                SSShoppingProduct product = m_category.Items[i];
                Items.Add(product);
            }

            listProduct.ItemsSource = Items;
        }
    }
}
