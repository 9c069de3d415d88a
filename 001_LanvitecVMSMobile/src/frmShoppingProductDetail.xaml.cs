/*
 * Shows one shopping product and lets the user put its variants in the shared cart. The
 * constructor stores the product, wraps its details in m_ProductDetails for the variant list and
 * fills the cart labels. OnAppearingOnce fills the text fields, starts a background thread that
 * builds the image carousel, the image strip and two related-product lists (every change to the UI
 * is posted through Device.BeginInvokeOnMainThread), and starts the swipe timer. While the page is
 * visible it listens to SSGlobal.ShoppingCart.PropertyChanged and recomputes the badge, total and
 * quantity. A bottom sheet slides between TranslationY 0 (closed) and m_DblMaxHeight (open)
 * through a pan gesture, the arrow tap or the cart button.
 */
using CarouselView.FormsPlugin.Abstractions;
using PanCardView;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Lanvitec.VMS.Mobile.SSShopping;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmShoppingProductDetail : SSContentPage
    {
        /// <summary>
        /// Its Categories are searched for products from the same shop or category.
        /// </summary>
        private SSShoppingResource m_shopping = new SSShoppingResource();
        /// <summary>
        /// Filled on the background thread, then assigned to the carousel's ItemsSource. Its count
        /// also bounds the timer's position.
        /// </summary>
        private ObservableCollection<SSCarouselImage> m_images = new ObservableCollection<SSCarouselImage>();
        /// <summary>
        /// One wrapper per product detail, pairing the detail with its cart quantity. It is the
        /// variant list's source and the only data UpdateCartLabels and AddProduct read.
        /// </summary>
        private ObservableCollection<SSShoppingCartProductDetail> m_ProductDetails = new ObservableCollection<SSShoppingCartProductDetail>();

        private SSShoppingProduct m_Product;
        private System.Threading.Timer m_TimerSwipe;
        private int m_IntCarouselPosition;
        /// <summary>
        /// Flipped by ToggleProductImage.
        /// </summary>
        private bool m_IsProductImageOpened = true;

        private double m_DblInitialScale;

        protected override bool IsTopPaddingRequiredPage
		{
			get
			{
				return true;
			}
		}

        public frmShoppingProductDetail(SSShoppingProduct product)
        {
            this.InitializeComponent();

            this.m_Product = product;

            this.Init();
        }

        protected override void OnAppearingOnce()
        {
            this.LoadImageToControlsThread();
            this.LoadProductInfo();
            this.InitTimer();

            // Holds layoutImage.TranslationX here and is overwritten with layoutImage.Height in
            // ToggleProductImage.
            m_DblInitialScale = layoutImage.TranslationX;

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            layoutMain.RaiseChild(imgBack);
            // Init already subscribed in the constructor, so removing first keeps a single handler
            // after each return to the page; otherwise every appearance would add another call to
            // UpdateCartLabels.
            SSGlobal.ShoppingCart.PropertyChanged -= this.ShoppingCart_PropertyChanged;
            SSGlobal.ShoppingCart.PropertyChanged += this.ShoppingCart_PropertyChanged;
            this.UpdateCartLabels();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Stops cart updates from reaching this page while it is off screen. OnAppearing
            // subscribes again.
            SSGlobal.ShoppingCart.PropertyChanged -= this.ShoppingCart_PropertyChanged;
        }

        private void Init()
        {
            SSGlobal.ShoppingCart.PropertyChanged += this.ShoppingCart_PropertyChanged;
            this.DisplayProductDetail();
            this.UpdateCartLabels();

        }

        private void InitTimer()
        {
            // Fires first after 4000 ms and then every 4000 ms, on a thread-pool thread rather
            // than the UI thread.
            m_TimerSwipe = new System.Threading.Timer(TimerCallBack, null, 4000, 4000);
        }

        private void LoadProductInfo()
        {
            this.Title = m_Product.ProductName;

            this.lblProductName.Text = m_Product.ProductName;
            // Turns each literal two-character backslash-n sequence in the stored text into a real
            // line break.
            this.lblDescription.Text = m_Product.ProductDescription.Replace(@"\n", "\n");
            this.lblBrand.Text = m_Product.Brand;
            this.lblMadeIn.Text = m_Product.MadeIn;
            this.lblMerchant.Text = m_Product.ShopName;
            this.imgShop.Source = m_Product.ShopImage;
            this.lblPrice.Text = m_Product.ProductPriceRange;

            // Hides the plain description block when the text is empty or only whitespace.
            this.layoutDescription.IsVisible = m_Product.ProductDescription.Trim().Length > 0;

            // layoutHTML is only made visible here, never hidden, so its default visibility from
            // the XAML applies when there is no HTML.
            if (m_Product.ProductDescriptionHTML.Trim().Length > 0)
            {
                this.layoutHTML.IsVisible = true;
                this.webHTML.Source = new HtmlWebViewSource()
                {
                    Html = m_Product.ProductDescriptionHTML
                };
            }
        }

        private void LoadImageToControlsThread()
        {
            // Keeps image and list building off the UI thread. Each method it runs posts its own
            // control changes back to the main thread.
            Thread thread = new Thread(this.LoadImageToControls);
            thread.Start();
        }

        private void LoadImageToControls()
        {
            this.LoadImagesToCarousel();
            this.LoadImagesToLayout();
            this.ShowRelatedtProduct();
            this.ShowRelatedProduct();
        }

        private void LoadImagesToCarousel()
        {

            // The whole list is rebuilt before it is handed to the carousel, so the control never
            // sees a half-filled collection.
            m_images.Clear();
            for (int i = 0; i < m_Product.Images.Count; i++)
            {
                SSCarouselImage image = new SSCarouselImage() { URL = m_Product.Images[i] };
                m_images.Add(image);
            }
            // Waits one second on the background thread before the carousel is bound.
            Thread.Sleep(1000);
            Device.BeginInvokeOnMainThread(() =>
            {
                caro.ItemsSource = m_images;
            });
        }

        private void LoadImagesToLayout()
        {
            for (int i = 0; i < m_Product.Images.Count; i++)
            {
                // A fresh local per loop pass, so each tap handler opens its own image and not the
                // last one.
                string StrURL = m_Product.Images[i];
                SSImageFitImage image = new SSImageFitImage();
                image.Source = StrURL;
                image.Aspect = Aspect.AspectFit;
                image.HorizontalOptions = LayoutOptions.FillAndExpand;
                TapGestureRecognizer tap = new TapGestureRecognizer();
                tap.Tapped += (s, e) =>
                {
                    this.Navigation.PushModalAsync(new frmImage(StrURL));
                };
                image.GestureRecognizers.Add(tap);

                // The image is built on the background thread; only adding it to the visible
                // layout is posted to the main thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.layoutImage.Children.Add(image);
                });
            }
        }

        private void ShowRelatedtProduct()
        {
            // Other products from the same shop (shop GUID matches, product GUID differs, both
            // compared ignoring case), newest first. At most ten become cards; an empty result
            // shows a label instead.
            List<SSShoppingProduct> list = m_shopping.Categories.SelectMany(p => p.Items).Where(p => string.Compare(p.ShopGUID, this.m_Product.ShopGUID, true) == 0 && string.Compare(p.ProductGUID, this.m_Product.ProductGUID, true) != 0).OrderByDescending(p => p.ProductTimeAdded).ToList();
            for (int i = 0; i < list.Count && i < 10; i++)
            {
                SSShoppingProduct product = list[i];

                SSShoppingProductCard card = new SSShoppingProductCard(SSShoppingProductCard.CardType.Latest);
                card.AddProduct(product);
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.layoutOther.Children.Add(card);
                });
            }
            if (list.Count <= 0)
            {
                Label lblNoNews = new Label();
                lblNoNews.Text = "No related product";
                lblNoNews.HorizontalTextAlignment = TextAlignment.Center;
                lblNoNews.HorizontalOptions = LayoutOptions.CenterAndExpand;
                lblNoNews.FontAttributes = FontAttributes.Bold;
                lblNoNews.FontSize = 12.0;
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.layoutOther.Children.Add(lblNoNews);
                });
            }
        }

        private void ShowRelatedProduct()
        {
            // Same as ShowRelatedtProduct but matches on product category and fills layoutRelated.
            List<SSShoppingProduct> list = m_shopping.Categories.SelectMany(p => p.Items).Where(p => string.Compare(p.ProductCategoryGUID, this.m_Product.ProductCategoryGUID, true) == 0 && string.Compare(p.ProductGUID, this.m_Product.ProductGUID, true) != 0).OrderByDescending(p => p.ProductTimeAdded).ToList();
            for (int i = 0; i < list.Count && i < 10; i++)
            {
                SSShoppingProduct product = list[i];

                SSShoppingProductCard card = new SSShoppingProductCard(SSShoppingProductCard.CardType.Latest);
                card.AddProduct(product);
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.layoutRelated.Children.Add(card);
                });
            }
            if (list.Count <= 0)
            {
                Label lblNoNews = new Label();
                lblNoNews.Text = "No related product";
                lblNoNews.HorizontalTextAlignment = TextAlignment.Center;
                lblNoNews.HorizontalOptions = LayoutOptions.CenterAndExpand;
                lblNoNews.FontAttributes = FontAttributes.Bold;
                lblNoNews.FontSize = 12.0;
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.layoutRelated.Children.Add(lblNoNews);
                });
            }
        }


        private void Handle_PositionSelected(object sender, PositionSelectedEventArgs e)
        {
        }

        private void Handle_Scrolled(object sender, CarouselView.FormsPlugin.Abstractions.ScrolledEventArgs e)
        {
        }

        private void imgBack_Tapped(object sender, EventArgs e)
        {
            this.Navigation.PopModalAsync();
        }

        private void imgProductImageUpDown_TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            ToggleProductImage();
        }

        private void TimerCallBack(object state)
        {
            try
            {
                // Steps the position and wraps it back to 0 past the last image: with 3 images it
                // goes 1, 2, 0. With no images it stays 0.
                this.m_IntCarouselPosition++;
                if (this.m_IntCarouselPosition >= this.m_images.Count)
                {
                    this.m_IntCarouselPosition = 0;
                }
            }
            catch (Exception e)
            {
                _ = e.Message;
            }
        }

        private void ToggleProductImage()
        {
            this.m_IsProductImageOpened = !this.m_IsProductImageOpened;

            m_DblInitialScale = layoutImage.Height;

                Task.Run(async () =>
                {
            });

        }

        private void ShoppingCart_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			this.UpdateCartLabels();
		}

		private void cmdCart_OnTapped(object sender, EventArgs e)
		{
			this.OpenSheet();
		}

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
			Image image = (Image)sender;
			// Opens the text after the first colon of the source's string form. If there is no
			// colon, IndexOf gives -1 and the whole string is used.
			this.Navigation.PushModalAsync(new frmImage(image.Source.ToString().Substring(image.Source.ToString().IndexOf(':') + 1)));
		}

        private void MinusTapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
			// Expects the sender to be a Frame whose Content is a StackLayout holding a label
			// named lblMinusProductGUID with the variant GUID. Any other layout makes a cast fail.
			string text = ((StackLayout)((Frame)sender).Content).FindByName<Label>("lblMinusProductGUID").Text;
			SSGlobal.ShoppingCart.RemoveProduct(text);
		}

		private void PlusTapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
			string strGUID = ((StackLayout)((Frame)sender).Content).FindByName<Label>("lblPlusProductGUID").Text;
			this.AddProduct(strGUID);
		}

		private void AddToCartTapGestureRecognizer_Tapped_(object sender, EventArgs e)
		{
			this.CloseSheet();
		}

        private void ProductDetailTapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
			SSImage image = (SSImage)sender;
			// Reads the URI straight from the image source's UriProperty.
			this.Navigation.PushModalAsync(new frmImage(image.Source.GetValue(UriImageSource.UriProperty).ToString()));
		}

		private void LstProductDetail_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			if (e.Item == null)
			{
				return;
			}
			((ListView)sender).SelectedItem = null;
		}

        private void AddProduct(string StrGUID)
		{
			// Finds the variant by GUID, ignoring case. First throws InvalidOperationException if
			// no wrapper matches.
			SSShoppingProductDetail detail = m_ProductDetails.First((SSShoppingCartProductDetail p) => string.Compare(p.Detail.GUID, StrGUID, true) == 0).Detail;
			SSGlobal.ShoppingCart.AddProduct(detail);
		}

        private void UpdateCartLabels()
        {
            // Counts only this product's variants. Quantities of 2 at 10.50 and 1 at 5.00 give a
            // badge of 3 and a total of RM 26.00, formatted with SSFormat.FORMAT_CURRENCY_DECIMAL.
            cmdCart.SetBadgeCount(m_ProductDetails.Sum(p => p.CartQuantity));
            // Each quantity is cast to decimal before the multiply, so the sum is computed in
            // decimal.
            lblTotalPrice.Text = "RM " + (from p in m_ProductDetails
                                          select (decimal)p.CartQuantity * p.Detail.Price).Sum().ToString(SSFormat.FORMAT_CURRENCY_DECIMAL);
            lblQuantity.Text = m_ProductDetails.Sum(p => p.CartQuantity).ToString();
        }

        private void DisplayProductDetail()
		{
			foreach (SSShoppingProductDetail detail in m_Product.Details)
			{
				m_ProductDetails.Add(new SSShoppingCartProductDetail
				{
					Detail = detail
				});
			}
			this.lstProductDetail.ItemsSource = this.m_ProductDetails;
		}

        private double m_DblMaxHeight
        {
            get
            {
                // Works out to -0.7 × page height: on an 800-unit page, -|240 - 800| = -560. A
                // negative TranslationY moves the sheet up, so this is its fully open position.
                return -Math.Abs(base.Height * 0.30 - base.Height);
            }
        }

        private bool IsSheetOpened { get; set; }

        /// <summary>
        /// -1 means open on release, 1 means close, 0 means no Running update has decided yet.
        /// </summary>
        private int m_IntShouldUpDown;
        /// <summary>
        /// TotalY from the previous Running update, used to spot a fast flick.
        /// </summary>
        private double m_DblPreviousTotalY;
        private double m_DblStartTranslationY;

        private void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            switch (e.StatusType)
            {
                case GestureStatus.Started:
                    // Drags are measured from where the sheet sat when the gesture began, whether
                    // open or part way.
                    this.m_DblStartTranslationY = bottomSheet.TranslationY;
                    break;
                case GestureStatus.Running:
                    {
                        // While dragging, the sheet follows the finger but is clamped between 0
                        // (closed, resting position) and m_DblMaxHeight (fully open). TotalY is
                        // added to the TranslationY at the start of the drag, and the one-millisecond
                        // TranslateTo moves it at once.
                        var newTranslationY = Math.Max(Math.Min(0.0, this.m_DblStartTranslationY + e.TotalY), this.m_DblMaxHeight);
                        bottomSheet.TranslateTo(bottomSheet.X, newTranslationY, 1);

                        // A jump of more than 30 units between two updates counts as a flick:
                        // moving up (negative TotalY) opens, moving down closes.
                        if (Math.Abs(m_DblPreviousTotalY - e.TotalY) > 30.0)
                        {
                            this.m_IntShouldUpDown = (e.TotalY < 0 ? -1 : 1);
                        }
                        else
                        {
                            // Slow drags settle by position. On an 800-unit page the midpoint is
                            // -280, so a sheet at -300 is more than half open and gets -1 (open).
                            this.m_IntShouldUpDown = newTranslationY < this.m_DblMaxHeight / 2 ? -1 : 1;
                        }

                        m_DblPreviousTotalY = e.TotalY;

                        break;
                    }
                case GestureStatus.Completed:
                    // A gesture with no Running update leaves the sheet and its state unchanged.
                    if (m_IntShouldUpDown != 0)
                    {
                        IsSheetOpened = (m_IntShouldUpDown < 0);
                        if (IsSheetOpened)
                        {
                            // Snaps to the fully open position over 250 ms. Closing snaps back to
                            // 0.
                            bottomSheet.TranslateTo(bottomSheet.X, this.m_DblMaxHeight, 250);
                        }
                        else
                        {
                            bottomSheet.TranslateTo(bottomSheet.X, 0, 250);
                        }

                        this.RefreshBottomSheetControls();
                    }

                    // Reset so the next gesture starts undecided.
                    this.m_IntShouldUpDown = 0;

                    break;
            }
        }

        private void imgSheetUpDown_TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            this.ToggleSheet();
        }

        private void ToggleSheet()
        {
            if (this.IsSheetOpened)
            {
                this.CloseSheet();
            }
            else
            {
                this.OpenSheet();
            }
        }

        private void OpenSheet()
        {
            bottomSheet.TranslateTo(bottomSheet.X, this.m_DblMaxHeight, 250u);
            // The flag changes at once while the 250 ms slide is still running; the animation is
            // not awaited.
            this.IsSheetOpened = true;
            this.RefreshBottomSheetControls();
        }

        private void CloseSheet()
        {
            bottomSheet.TranslateTo(bottomSheet.X, 0, 250u);
            this.IsSheetOpened = false;
            this.RefreshBottomSheetControls();
        }

        private void RefreshBottomSheetControls()
        {
            this.imgSheetUpDown.Source = (this.IsSheetOpened ? "down.png" : "up.png");
            // The cart button only opens the sheet, so it is hidden while the sheet is open. The
            // arrow shows which way the next tap will move the sheet.
            this.cmdCart.IsVisible = !this.IsSheetOpened;
        }

    }
}
