using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Linq;

namespace Lanvitec.VMS.Mobile {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmShoppingCart : SSContentPage
    {
        protected override bool IsTopPaddingRequiredPage => true;

        public frmShoppingCart()
        {
            InitializeComponent();

            // The list and both labels all read from the same global cart object, which the
            // handlers below change in place.
            lstCart.ItemsSource = SSGlobal.ShoppingCart.Products;

            lblTotalItem.BindingContext = SSGlobal.ShoppingCart;
            lblSubTotal.BindingContext = SSGlobal.ShoppingCart;
        }

        void SetFrame()
        {
        }

        void LstCart_ItemTapped(System.Object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            var cartProduct = (SSShoppingCart.SSShoppingCartProduct)e.Item;
            // The tapped row is a cart entry, so its product is opened modally through its
            // ProductDetail.
            Navigation.PushModalAsync(new frmShoppingProductDetail(cartProduct.ProductDetail.Product));
        }

        void MinusTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            Frame s = (Frame)sender;

            StackLayout sl = (StackLayout)s.Content;
            // The tapped minus frame holds a StackLayout whose named label carries the product
            // GUID, and the cart entry is found by that GUID with case ignored.
            Label lblGUID = sl.FindByName<Label>("lblMinusProductGUID");

            // First throws InvalidOperationException if no cart entry has this GUID.
            SSShoppingCart.SSShoppingCartProduct cartProduct = SSGlobal.ShoppingCart.Products.First(p => String.Compare(p.ProductDetail.GUID, lblGUID.Text, true) == 0);
            // Quantity stops at zero: a tap at 0 leaves it at 0, and the item stays in the cart.
            if (cartProduct.Quantity > 0)
            {
                cartProduct.Quantity = cartProduct.Quantity - 1;
            }
        }

        void PlusTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            Frame s = (Frame)sender;

            StackLayout sl = (StackLayout)s.Content;
            Label lblGUID = sl.FindByName<Label>("lblPlusProductGUID");

            SSShoppingCart.SSShoppingCartProduct cartProduct = SSGlobal.ShoppingCart.Products.First(p => String.Compare(p.ProductDetail.GUID, lblGUID.Text, true) == 0);
            // There is no upper bound, so each tap adds one, for example 3 becomes 4.
            cartProduct.Quantity = cartProduct.Quantity + 1;
        }

        private void imgBack_Tapped(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }

        private void ChatMain_OnTapped()
        {
            // The badge rises by one from its current count on each call.
            chatMain.SetBadgeCount(chatMain.BadgeCount + 1);
        }

        async void Delete_Clicked(object sender, EventArgs e)
        {
            bool res = await DisplayAlert("Delete Item", "Are you sure you want to delete this item?",
                LanguageController.OK, LanguageController.Cancel);

            if (!res)
                return;

            // The menu item's CommandParameter holds the row's GUID, which is matched with case
            // ignored.
            var GUID = ((MenuItem)sender).CommandParameter.ToString();

            for (int i = 0; i < SSGlobal.ShoppingCart.Products.Count; i++)
            {
                if (String.Compare(SSGlobal.ShoppingCart.Products[i].ProductDetail.GUID, GUID, true) == 0)
                {
                    // The list source is cleared before the removal and set again after it, so the
                    // list is rebuilt from the changed collection.
                    lstCart.ItemsSource = null;

                    SSGlobal.ShoppingCart.Products.RemoveItemAt(i);

                    lstCart.ItemsSource = SSGlobal.ShoppingCart.Products;

                    // Only the first match is removed, and if no GUID matches, the cart is left as
                    // it was.
                    return;
                }
            }
        }
    }
}
