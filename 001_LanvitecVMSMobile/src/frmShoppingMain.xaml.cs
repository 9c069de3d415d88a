/*
 * Builds a shopping screen. On construction it loads the shopping resource, adds one tab per
 * category and fills two home strips with up to ten products each, then selects the home tab.
 * Tapping a category tab hides the home layout and shows a two-column listing. That listing is
 * built on a worker thread, and each card is handed to the main thread to be added. The cart badge
 * is refreshed from the global cart each time the page appears.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Security.Cryptography;
using static Lanvitec.VMS.Mobile.CartController;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmShoppingMain : SSContentPage
    {
        private SSShoppingResource m_Shopping;
        protected override bool IsTopPaddingRequiredPage => true;

        public frmShoppingMain()
        {
            InitializeComponent();
            // ReadResource must run before the two Show methods, since they read
            // m_Shopping.Categories. The handler is subscribed before TapHome so that the initial
            // home tap also goes through TabMain_OnTap.
            ReadResource();

            tabMain.OnTap += TabMain_OnTap;


            ShowLastestProduct();
            ShowHottestProduct();

            //  Homepage is not selected first, hence we tap home first
            tabMain.TapHome();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so returning from the cart modal shows the current total
            // quantity.
            cartMain.SetBadgeCount(SSGlobal.ShoppingCart.TotalQuantity);
        }

        protected override void InitIOS() {
            Padding = new Thickness(0, 20, 0, 0);
        }

        private void TabMain_OnTap(string StrValue)
        {
            // The comparison ignores case, so "home" also selects the homepage. Any other value is
            // treated as a category GUID.
            bool zIsHome = string.Compare(StrValue, "HOME", true) == 0;

            if (!zIsHome)
            {
                //  Change data for product layout
                SSShopping.SSShoppingCategory zSelectedCategory = m_Shopping.Categories.Find(p => string.Compare(p.GUID, StrValue, true) == 0);
                // The listing fills asynchronously, so the visibility switch below happens without
                // waiting for the cards.
                ShowProductThread(zSelectedCategory);
            }

            //  Set visibility of product/homepage
            layoutDefault.IsVisible = zIsHome;
            layoutProduct.IsVisible = !zIsHome;
        }

        private void imgBack_Tapped(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }

        private void CartMain_OnTapped()
        {
            Navigation.PushModalAsync(new frmShoppingCart());
        }

        private void ChatMain_OnTapped()
        {
            chatMain.SetBadgeCount(chatMain.BadgeCount + 1);
        }

        void ReadResource()
        {
            SSGlobal.SSResource.LoadShoppingList();
            m_Shopping = new SSShoppingResource();

            for (int x = 0; x < m_Shopping.Categories.Count; x++)
            {
                var zCategory = m_Shopping.Categories[x];
                // The tab value is the category GUID, which TabMain_OnTap matches back to the
                // category.
                tabMain.AddTab(zCategory.Name, zCategory.GUID);
            }
        }

        void ShowLastestProduct()
        {
            // Flattens the items of every category with the newest first. The loop caps the result
            // at ten, so 25 products give 10 cards and 4 products give 4.
            var zSortedProduct = m_Shopping.Categories.SelectMany(p => p.Items).OrderByDescending(p => p.ProductTimeAdded).ToList();

            for (int x = 0; x < zSortedProduct.Count && x < 10; x++)
            {
                var zProduct = zSortedProduct[x];
                var zCard = new SSShoppingProductCard(SSShoppingProductCard.CardType.Latest);
                zCard.AddProduct(zProduct);

                layoutLatest.Children.Add(zCard);
            }
        }

        void ShowHottestProduct()
        {
            // Uses the same flattening but sorts ascending, so this strip takes the ten
            // earliest-added products.
            var zSortedProduct = m_Shopping.Categories.SelectMany(p => p.Items).OrderBy(p => p.ProductTimeAdded).ToList();

            for (int x = 0; x < zSortedProduct.Count && x < 10; x++)
            {
                var zProduct = zSortedProduct[x];
                var zCard = new SSShoppingProductCard(SSShoppingProductCard.CardType.Latest);
                zCard.AddProduct(zProduct);

                layoutHottest.Children.Add(zCard);
            }
        }

        void ShowProductThread(SSShopping.SSShoppingCategory category)
            => new System.Threading.Thread(ShowProduct).Start(category);

        void ShowProduct(object Objcategory)
        {
            var category = (SSShopping.SSShoppingCategory)Objcategory;

            //  Clear products
            ClearProductInStack();

            try
            {
                var zSortedProduct = category.Items.OrderByDescending(p => p.ProductTimeAdded).ToList();

                for (int x = 0; x < zSortedProduct.Count; x++)
                {
                    CreateProductCard(zSortedProduct[x]);
                }
            }
            catch { }

            AddEndingLabel();
        }

        void CreateProductCard(SSShopping.SSShoppingProduct product)
        {
            var zCard = new SSShoppingProductCard(SSShoppingProductCard.CardType.Listing);
            zCard.AddProduct(product);

            // The card is built on the worker thread, but adding it to the layout is marshalled to
            // the main thread, where UI children are changed.
            Device.BeginInvokeOnMainThread(() => AddIntoStack(zCard));
        }

        void ClearProductInStack()
        {
            Device.BeginInvokeOnMainThread(() => 
            {
                layoutProductCol1.Children.Clear();
                layoutProductCol2.Children.Clear();
            });
        }

        void AddIntoStack(Layout layout)
        {
            // Column 1 is used unless it holds more children than column 2. For example, counts of
            // 3 and 2 pick column 2, while 3 and 3 pick column 1, so cards alternate between the
            // columns.
            var layoutToBeAdded = layoutProductCol1;

            if (layoutProductCol1.Children.Count > layoutProductCol2.Children.Count)
                layoutToBeAdded = layoutProductCol2;

            layoutToBeAdded.Children.Add(layout);
        }

        void AddEndingLabel()
        {
        }
    }
}
