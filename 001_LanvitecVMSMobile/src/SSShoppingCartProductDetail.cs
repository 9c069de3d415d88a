/*
 * Reports how many units of one product are in the shared cart, and re-raises each cart change as
 * a CartQuantity change so a view bound to this product can refresh its count.
 */
using System.ComponentModel;

namespace Lanvitec.VMS.Mobile
{
    public class SSShoppingCartProductDetail : INotifyPropertyChanged
    {
        private PropertyChangedEventHandler m_PropertyChanged;

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // The global cart is subscribed on the first handler and unsubscribed when the
                // last one is removed, so the cart's handler list holds a reference to this object
                // only while it has listeners.
                bool wasEmpty = m_PropertyChanged == null;
                m_PropertyChanged += value;
                if (wasEmpty && m_PropertyChanged != null)
                    SSGlobal.ShoppingCart.PropertyChanged += ShoppingCart_PropertyChanged;
            }
            remove
            {
                bool hadHandlers = m_PropertyChanged != null;
                m_PropertyChanged -= value;
                if (hadHandlers && m_PropertyChanged == null)
                    SSGlobal.ShoppingCart.PropertyChanged -= ShoppingCart_PropertyChanged;
            }
        }

        public SSShopping.SSShoppingProductDetail Detail { get; set; }

        public SSShoppingCartProductDetail()
        {
            // The cart is listened to only while this object has listeners of its own.
        }

        private void ShoppingCart_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            m_PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CartQuantity)));
        }

        public int CartQuantity
        {
            get
            {
                SSShoppingCart.SSShoppingCartProduct Product = SSGlobal.ShoppingCart.Products.Find(x => string.Compare(x.ProductDetail.GUID, Detail.GUID, true) == 0);

                // A product with no cart entry reads as quantity 0.
                if (Product == null)
                    return 0;

                return Product.Quantity;
            }
        }
    }
}
