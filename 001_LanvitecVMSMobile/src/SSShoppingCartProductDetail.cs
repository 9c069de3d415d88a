using System.ComponentModel;

namespace Lanvitec.VMS.Mobile
{
    public class SSShoppingCartProductDetail : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public SSShopping.SSShoppingProductDetail Detail { get; set; }

        public SSShoppingCartProductDetail()
        {
            // Every cart change re-raises CartQuantity, whichever product it concerns.
            SSGlobal.ShoppingCart.PropertyChanged += ShoppingCart_PropertyChanged;
        }

        private void ShoppingCart_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CartQuantity)));
        }

        public int CartQuantity
        {
            get
            {
                // GUIDs match ignoring case, as in FindProductCart. A product with no cart line
                // reads as 0.
                SSShoppingCart.SSShoppingCartProduct Product = SSGlobal.ShoppingCart.Products.Find(x => string.Compare(x.ProductDetail.GUID, Detail.GUID, true) == 0);

                if (Product == null)
                    return 0;

                return Product.Quantity;
            }
        }
    }
}
