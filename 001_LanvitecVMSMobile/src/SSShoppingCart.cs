/*
 * Keeps an in-memory cart of entries that each pair a product detail with a quantity, and exposes
 * totals as RM strings for display binding. AddProduct and RemoveProduct both locate entries
 * through FindProductCart by case-insensitive GUID, so a product appears at most once and repeated
 * adds raise its quantity. Any change reported by the Products list is re-raised from the cart
 * with a null property name, which tells listeners that every property may have changed.
 */
using System.ComponentModel;

namespace Lanvitec.VMS.Mobile
{
    public class SSShoppingCart : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public SSList<SSShoppingCartProduct> Products = new SSList<SSShoppingCartProduct>();

        public SSShoppingCart()
        {
            Products.PropertyChanged += Products_PropertyChanged;
        }

        private void Products_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Forwarding with a null name lets bound totals such as TotalItem and TotalPriceRM
            // refresh without naming each one.
            if (PropertyChanged != null)
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(null));
        }

        public class SSShoppingCartProduct : INotifyPropertyChanged
        {
            public event PropertyChangedEventHandler PropertyChanged;

            public SSShopping.SSShoppingProductDetail ProductDetail { get; set; }

            private int m_IntQuantity;
            public int Quantity
            {
                get { return m_IntQuantity; }
                set
                {
                    m_IntQuantity = value;

                    // Both names are raised because TotalPriceRM is computed from Quantity, for
                    // example a price of 2.50 at quantity 3 gives "RM 7.50".
                    if (PropertyChanged != null)
                    {
                        PropertyChanged.Invoke(this, new PropertyChangedEventArgs(nameof(Quantity)));
                        PropertyChanged.Invoke(this, new PropertyChangedEventArgs(nameof(TotalPriceRM)));
                    }
                }
            }

            public string PriceRM
            {
                // The format groups thousands and keeps two decimals, so 1234.5 shows as "RM
                // 1,234.50".
                get { return "RM " + ProductDetail.Price.ToString("#,##0.00"); }
            }

            public decimal TotalPrice
            {
                get { return ProductDetail.Price * Quantity; }
            }

            public string TotalPriceRM
            {
                get { return "RM " + TotalPrice.ToString("#,##0.00"); }
            }            
        }

        public int TotalQuantity
        {
            // Counts distinct entries, not units, while TotalItem sums the quantities, so two
            // units of one product give 1 here and 2 there.
            get { return Products.Count; }
        }

        public int TotalItem
        {
            get
            {
                int QTY = 0;

                for (int i = 0; i < Products.Count; i++)
                {
                    QTY += Products[i].Quantity;
                }

                return QTY;
            }
        }

        public string TotalPriceRM
        {
            get
            { 
                decimal Price = 0;

                for (int i = 0; i < Products.Count; i++)
                {
                    Price += Products[i].TotalPrice;
                }

                return "RM " + Price.ToString(SSFormat.FORMAT_CURRENCY_DECIMAL);
            }
        }

        public SSShoppingCart.SSShoppingCartProduct AddProduct(SSShopping.SSShoppingProductDetail detail)
        {
            SSShoppingCartProduct Product = FindProductCart(detail.GUID);

            // A new entry starts at quantity 0 and is incremented below to 1, so adding the same
            // detail twice yields one entry at quantity 2.
            if (Product == null)
            {
                Product = new SSShoppingCartProduct();
                Product.ProductDetail = detail;

                Products.AddItem(Product);
            }

            Product.Quantity++;

            return Product;
        }

        public SSShoppingCart.SSShoppingCartProduct RemoveProduct(string StrGUID)
        {
            SSShoppingCartProduct Product = FindProductCart(StrGUID);

            if (Product == null)
                return null;

            // Quantity stops at zero and the entry is left in Products, so it still counts toward
            // TotalQuantity.
            if (Product.Quantity > 0)
                Product.Quantity--;

            return Product;
        }

        public SSShoppingCart.SSShoppingCartProduct FindProductCart(string StrGUID)
        {
            for (int i = 0; i < Products.Count; i++)
            {
                // The GUID match ignores case, and the first matching entry is returned, or null
                // when none matches.
                if (string.Compare(Products[i].ProductDetail.GUID, StrGUID, true) == 0)
                    return Products[i];
            }

            return null;
        }
    }
}
