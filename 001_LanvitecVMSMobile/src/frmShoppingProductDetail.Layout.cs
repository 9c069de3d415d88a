/*
 * Builds the product detail page in code: a scrolling product view with a pannable bottom sheet
 * over it for price, quantity and the cart.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
    public partial class frmShoppingProductDetail : SSContentPage
    {
        /// <summary>
        /// The content area ends 50 units above the bottom, where the sheet's top edge starts, so
        /// the collapsed sheet does not cover it.
        /// </summary>
        private void InitializeComponent()
        {
            layoutMain = new AbsoluteLayout();
            imgBack = new Image();
            layoutContent = new StackLayout();
            caro = new PanCardView.CarouselView();
            lblProductName = new Label();
            layoutDescription = new StackLayout();
            lblDescription = new Label();
            lblBrand = new Label();
            imgCountry = new Image();
            lblMadeIn = new Label();
            layoutHTML = new StackLayout();
            webHTML = new WebView();
            lblMerchant = new Label();
            imgShop = new Image();
            layoutOther = new StackLayout();
            layoutRelated = new StackLayout();
            imgProductImageUpDown = new Image();
            layoutImage = new StackLayout();
            bottomSheet = new Frame();
            imgSheetUpDown = new Image();
            layoutCartTop = new StackLayout();
            lblPrice = new Label();
            cmdCart = new viewCart();
            lstProductDetail = new SSListView();
            MinusIcon = new Frame();
            lblQuantity = new Label();
            PlusIcon = new Frame();
            layoutPrice = new StackLayout();
            lblTotalPrice = new Label();
            layoutCart = new StackLayout();

            SetBinding(Page.TitleProperty, new Binding("BillPaymentDetail"));

            layoutMain.HorizontalOptions = LayoutOptions.Fill;

            imgBack.Source = ImageSource.FromFile("back.png");
            imgBack.WidthRequest = 25;
            AbsoluteLayout.SetLayoutBounds(imgBack, new Rectangle(10, 10, 30, 30));
            AbsoluteLayout.SetLayoutFlags(imgBack, AbsoluteLayoutFlags.None);
            var backTap = new TapGestureRecognizer();
            backTap.Tapped += imgBack_Tapped;
            imgBack.GestureRecognizers.Add(backTap);
            layoutMain.Children.Add(imgBack);

            var layoutRoot = new RelativeLayout();
            AbsoluteLayout.SetLayoutBounds(layoutRoot, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(layoutRoot, AbsoluteLayoutFlags.All);

            // Product content
            layoutContent.HorizontalOptions = LayoutOptions.Fill;
            layoutContent.Orientation = StackOrientation.Vertical;
            layoutContent.IsVisible = true;
            RelativeLayout.SetHeightConstraint(layoutContent, Constraint.RelativeToParent(parent => parent.Height - 50));
            RelativeLayout.SetWidthConstraint(layoutContent, Constraint.RelativeToParent(parent => parent.Width));

            var scrollContent = new ScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White
            };
            var layoutDetail = new StackLayout
            {
                Padding = new Thickness(0),
                Spacing = 0,
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#EEEEEE")
            };

            caro.SetValue(PanCardView.CardsView.IsAutoNavigatingAnimationEnabledProperty, true);
            caro.HeightRequest = 400;
            caro.HorizontalOptions = LayoutOptions.FillAndExpand;
            caro.SetValue(PanCardView.CardsView.IsCyclicalProperty, true);
            caro.SetValue(PanCardView.CardsView.SlideShowDurationProperty, 3000);
            caro.BackgroundColor = Color.Black;
            var carouselTemplateLoader = new CarouselItemTemplate { root = this };
            var carouselTemplate = new DataTemplate(carouselTemplateLoader.LoadDataTemplate);
            carouselTemplateLoader.parentValues = new object[] { carouselTemplate, caro, layoutDetail, scrollContent, layoutContent, layoutRoot, layoutMain, this };
            caro.SetValue(PanCardView.CardsView.ItemTemplateProperty, carouselTemplate);
            layoutDetail.Children.Add(caro);

            var layoutName = new StackLayout
            {
                Padding = new Thickness(8),
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            lblProductName.Text = "-";
            lblProductName.FontSize = 15;
            lblProductName.TextColor = Color.DarkRed;
            layoutName.Children.Add(lblProductName);
            layoutDetail.Children.Add(layoutName);

            layoutDescription.Padding = new Thickness(8);
            layoutDescription.BackgroundColor = Color.White;
            layoutDescription.Margin = new Thickness(0, 5, 0, 0);
            var lblDescriptionTitle = new Label
            {
                Text = "Product Description",
                FontSize = 14,
                TextColor = Color.DarkRed
            };
            layoutDescription.Children.Add(lblDescriptionTitle);
            lblDescription.TextColor = Color.Black;
            lblDescription.FontSize = 13;
            layoutDescription.Children.Add(lblDescription);
            layoutDetail.Children.Add(layoutDescription);

            var layoutInfo = new StackLayout
            {
                Padding = new Thickness(8),
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.White,
                Margin = new Thickness(0, 5, 0, 0)
            };
            var layoutBrand = new StackLayout { Orientation = StackOrientation.Horizontal };
            var lblBrandTitle = new Label
            {
                Text = "Brand",
                FontSize = 14,
                TextColor = Color.DarkRed,
                WidthRequest = 70
            };
            layoutBrand.Children.Add(lblBrandTitle);
            lblBrand.TextColor = Color.Black;
            lblBrand.FontSize = 14;
            layoutBrand.Children.Add(lblBrand);
            layoutInfo.Children.Add(layoutBrand);

            var layoutMadeIn = new StackLayout { Orientation = StackOrientation.Horizontal };
            var lblMadeInTitle = new Label
            {
                Text = "Made in",
                FontSize = 14,
                TextColor = Color.DarkRed,
                WidthRequest = 70
            };
            layoutMadeIn.Children.Add(lblMadeInTitle);
            imgCountry.WidthRequest = 20;
            imgCountry.IsVisible = false;
            layoutMadeIn.Children.Add(imgCountry);
            lblMadeIn.TextColor = Color.Black;
            lblMadeIn.FontSize = 14;
            layoutMadeIn.Children.Add(lblMadeIn);
            layoutInfo.Children.Add(layoutMadeIn);
            layoutDetail.Children.Add(layoutInfo);

            layoutHTML.Margin = new Thickness(0, 5, 0, 0);
            layoutHTML.Orientation = StackOrientation.Vertical;
            layoutHTML.Padding = new Thickness(8);
            layoutHTML.VerticalOptions = LayoutOptions.FillAndExpand;
            layoutHTML.HeightRequest = 400;
            layoutHTML.BackgroundColor = Color.White;
            layoutHTML.IsVisible = false;
            webHTML.HorizontalOptions = LayoutOptions.FillAndExpand;
            webHTML.VerticalOptions = LayoutOptions.FillAndExpand;
            layoutHTML.Children.Add(webHTML);
            layoutDetail.Children.Add(layoutHTML);

            var layoutMerchant = new StackLayout
            {
                Padding = new Thickness(8),
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.White,
                Margin = new Thickness(0, 5, 0, 0)
            };
            var lblMerchantTitle = new Label
            {
                Text = "About Merchant",
                FontSize = 14,
                TextColor = Color.DarkRed
            };
            layoutMerchant.Children.Add(lblMerchantTitle);
            lblMerchant.TextColor = Color.Black;
            lblMerchant.FontSize = 14;
            lblMerchant.HorizontalOptions = LayoutOptions.CenterAndExpand;
            layoutMerchant.Children.Add(lblMerchant);
            imgShop.HorizontalOptions = LayoutOptions.CenterAndExpand;
            layoutMerchant.Children.Add(imgShop);

            var layoutOtherSection = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(0, 10, 0, 0)
            };
            var lblOtherTitle = new Label
            {
                Text = "Other Products",
                FontSize = 14,
                TextColor = Color.DarkRed,
                Margin = new Thickness(5, 0, 0, 0)
            };
            layoutOtherSection.Children.Add(lblOtherTitle);
            var scrollOther = new ScrollView
            {
                Orientation = ScrollOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            layoutOther.Orientation = StackOrientation.Horizontal;
            scrollOther.Content = layoutOther;
            layoutOtherSection.Children.Add(scrollOther);
            layoutMerchant.Children.Add(layoutOtherSection);

            var layoutRelatedSection = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(0, 10, 0, 0)
            };
            var lblRelatedTitle = new Label
            {
                Text = "Related Products",
                FontSize = 14,
                TextColor = Color.DarkRed,
                Margin = new Thickness(5, 0, 0, 0)
            };
            layoutRelatedSection.Children.Add(lblRelatedTitle);
            var scrollRelated = new ScrollView
            {
                Orientation = ScrollOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            layoutRelated.Orientation = StackOrientation.Horizontal;
            scrollRelated.Content = layoutRelated;
            layoutRelatedSection.Children.Add(scrollRelated);
            layoutMerchant.Children.Add(layoutRelatedSection);
            layoutDetail.Children.Add(layoutMerchant);

            var layoutImageSection = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(8),
                BackgroundColor = Color.White,
                Margin = new Thickness(0, 5, 0, 0)
            };
            var layoutImageHeader = new StackLayout { Orientation = StackOrientation.Horizontal };
            var lblImageTitle = new Label
            {
                Text = "Product Image",
                FontSize = 14,
                TextColor = Color.DarkRed,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            layoutImageHeader.Children.Add(lblImageTitle);
            imgProductImageUpDown.WidthRequest = 25;
            imgProductImageUpDown.Source = ImageSource.FromFile("down.png");
            var productImageTap = new TapGestureRecognizer();
            productImageTap.Tapped += imgProductImageUpDown_TapGestureRecognizer_Tapped;
            imgProductImageUpDown.GestureRecognizers.Add(productImageTap);
            layoutImageHeader.Children.Add(imgProductImageUpDown);
            layoutImageSection.Children.Add(layoutImageHeader);
            layoutImage.Orientation = StackOrientation.Vertical;
            layoutImage.Padding = new Thickness(8);
            layoutImage.BackgroundColor = Color.White;
            layoutImage.Margin = new Thickness(0, 5, 0, 0);
            layoutImageSection.Children.Add(layoutImage);
            layoutDetail.Children.Add(layoutImageSection);

            scrollContent.Content = layoutDetail;
            layoutContent.Children.Add(scrollContent);
            ((System.Collections.Generic.ICollection<View>)layoutRoot.Children).Add(layoutContent);

            // Bottom sheet
            bottomSheet.HasShadow = true;
            bottomSheet.CornerRadius = 20f;
            bottomSheet.Padding = new Thickness(1, 4, 1, 0);
            bottomSheet.BackgroundColor = Color.FromHex("#EEEEEE");
            RelativeLayout.SetYConstraint(bottomSheet, Constraint.RelativeToParent(parent => parent.Height - 50));
            RelativeLayout.SetWidthConstraint(bottomSheet, Constraint.RelativeToParent(parent => parent.Width));
            RelativeLayout.SetHeightConstraint(bottomSheet, Constraint.RelativeToParent(parent => parent.Height * 0.7 + 50));
            var sheetPan = new PanGestureRecognizer();
            sheetPan.PanUpdated += OnPanUpdated;
            bottomSheet.GestureRecognizers.Add(sheetPan);

            var layoutSheet = new RelativeLayout
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                Padding = new Thickness(20)
            };

            var sheetHandle = new BoxView
            {
                HeightRequest = 5,
                WidthRequest = 50,
                BackgroundColor = Color.Gray,
                HorizontalOptions = LayoutOptions.Center
            };
            RelativeLayout.SetXConstraint(sheetHandle, Constraint.RelativeToParent(parent => parent.Width * 0.5 - 25));
            ((System.Collections.Generic.ICollection<View>)layoutSheet.Children).Add(sheetHandle);

            imgSheetUpDown.WidthRequest = 25;
            imgSheetUpDown.Source = ImageSource.FromFile("up.png");
            RelativeLayout.SetYConstraint(imgSheetUpDown, Constraint.RelativeToParent(parent => 5));
            RelativeLayout.SetXConstraint(imgSheetUpDown, Constraint.RelativeToParent(parent => parent.Width - 40));
            var sheetUpDownTap = new TapGestureRecognizer();
            sheetUpDownTap.Tapped += imgSheetUpDown_TapGestureRecognizer_Tapped;
            imgSheetUpDown.GestureRecognizers.Add(sheetUpDownTap);
            ((System.Collections.Generic.ICollection<View>)layoutSheet.Children).Add(imgSheetUpDown);

            layoutCartTop.Orientation = StackOrientation.Horizontal;
            layoutCartTop.HorizontalOptions = LayoutOptions.Fill;
            layoutCartTop.Padding = new Thickness(5);
            layoutCartTop.Margin = new Thickness(10, 0, 0, 0);
            layoutCartTop.HeightRequest = 35;
            RelativeLayout.SetWidthConstraint(layoutCartTop, Constraint.RelativeToParent(parent => parent.Width - 50));
            var lblPriceTitle = new Label
            {
                Text = "Price : RM",
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 13,
                TextColor = Color.Red
            };
            layoutCartTop.Children.Add(lblPriceTitle);
            lblPrice.HorizontalOptions = LayoutOptions.StartAndExpand;
            lblPrice.VerticalOptions = LayoutOptions.Center;
            lblPrice.FontSize = 13;
            lblPrice.TextColor = Color.Red;
            layoutCartTop.Children.Add(lblPrice);
            cmdCart.VerticalOptions = LayoutOptions.Center;
            cmdCart.HorizontalOptions = LayoutOptions.End;
            cmdCart.WidthRequest = 35;
            var cartTap = new TapGestureRecognizer();
            cartTap.Tapped += cmdCart_OnTapped;
            cmdCart.GestureRecognizers.Add(cartTap);
            layoutCartTop.Children.Add(cmdCart);
            ((System.Collections.Generic.ICollection<View>)layoutSheet.Children).Add(layoutCartTop);

            var layoutProductDetail = new StackLayout { Padding = new Thickness(10) };
            RelativeLayout.SetWidthConstraint(layoutProductDetail, Constraint.RelativeToParent(parent => parent.Width));
            RelativeLayout.SetXConstraint(layoutProductDetail, Constraint.RelativeToParent(parent => 0));
            RelativeLayout.SetYConstraint(layoutProductDetail, Constraint.RelativeToView(layoutCartTop, (parent, view) => view.Y + 45));
            RelativeLayout.SetHeightConstraint(layoutProductDetail, Constraint.RelativeToParent(parent => parent.Height - 170));
            lstProductDetail.HorizontalOptions = LayoutOptions.Fill;
            lstProductDetail.VerticalOptions = LayoutOptions.Fill;
            lstProductDetail.ItemTapped += LstProductDetail_ItemTapped;
            lstProductDetail.HasUnevenRows = true;
            lstProductDetail.SeparatorVisibility = SeparatorVisibility.None;
            lstProductDetail.BackgroundColor = Color.FromHex("#EEEEEE");
            lstProductDetail.CachingStrategy = ListViewCachingStrategy.RecycleElement;
            var productDetailTemplateLoader = new ProductDetailItemTemplate { root = this };
            var productDetailTemplate = new DataTemplate(productDetailTemplateLoader.LoadDataTemplate);
            productDetailTemplateLoader.parentValues = new object[] { productDetailTemplate, lstProductDetail, layoutProductDetail, layoutSheet, bottomSheet, layoutRoot, layoutMain, this };
            lstProductDetail.ItemTemplate = productDetailTemplate;
            layoutProductDetail.Children.Add(lstProductDetail);
            ((System.Collections.Generic.ICollection<View>)layoutSheet.Children).Add(layoutProductDetail);

            var layoutQuantity = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(5),
                IsVisible = false
            };
            RelativeLayout.SetYConstraint(layoutQuantity, Constraint.RelativeToView(layoutPrice, (parent, view) => view.Y - 40));
            RelativeLayout.SetWidthConstraint(layoutQuantity, Constraint.RelativeToParent(parent => parent.Width));
            var layoutQuantityButtons = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 30,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };

            var layoutMinus = new StackLayout { WidthRequest = 30, HeightRequest = 30 };
            MinusIcon.BackgroundColor = Color.Red;
            MinusIcon.CornerRadius = 10f;
            MinusIcon.Padding = new Thickness(0);
            MinusIcon.VerticalOptions = LayoutOptions.FillAndExpand;
            MinusIcon.HorizontalOptions = LayoutOptions.FillAndExpand;
            var minusTap = new TapGestureRecognizer();
            minusTap.Tapped += MinusTapGestureRecognizer_Tapped;
            MinusIcon.GestureRecognizers.Add(minusTap);
            var layoutMinusText = new StackLayout();
            var lblMinus = new Label
            {
                Text = "-",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                FontSize = 15,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            layoutMinusText.Children.Add(lblMinus);
            MinusIcon.Content = layoutMinusText;
            layoutMinus.Children.Add(MinusIcon);
            layoutQuantityButtons.Children.Add(layoutMinus);

            lblQuantity.Text = "0";
            lblQuantity.TextColor = Color.DarkRed;
            lblQuantity.FontSize = 15;
            lblQuantity.VerticalOptions = LayoutOptions.CenterAndExpand;
            lblQuantity.LineBreakMode = LineBreakMode.NoWrap;
            lblQuantity.HorizontalTextAlignment = TextAlignment.Center;
            lblQuantity.WidthRequest = 20;
            layoutQuantityButtons.Children.Add(lblQuantity);

            var layoutPlus = new StackLayout { WidthRequest = 30, HeightRequest = 30 };
            PlusIcon.BackgroundColor = Color.Red;
            PlusIcon.CornerRadius = 10f;
            PlusIcon.Padding = new Thickness(0);
            PlusIcon.VerticalOptions = LayoutOptions.FillAndExpand;
            PlusIcon.HorizontalOptions = LayoutOptions.FillAndExpand;
            var plusTap = new TapGestureRecognizer();
            plusTap.Tapped += PlusTapGestureRecognizer_Tapped;
            PlusIcon.GestureRecognizers.Add(plusTap);
            var layoutPlusText = new StackLayout();
            var lblPlus = new Label
            {
                Text = "+",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                FontSize = 15,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            layoutPlusText.Children.Add(lblPlus);
            PlusIcon.Content = layoutPlusText;
            layoutPlus.Children.Add(PlusIcon);
            layoutQuantityButtons.Children.Add(layoutPlus);
            layoutQuantity.Children.Add(layoutQuantityButtons);
            ((System.Collections.Generic.ICollection<View>)layoutSheet.Children).Add(layoutQuantity);

            layoutPrice.Orientation = StackOrientation.Horizontal;
            layoutPrice.HeightRequest = 30;
            layoutPrice.Padding = new Thickness(5);
            RelativeLayout.SetYConstraint(layoutPrice, Constraint.RelativeToView(layoutCart, (parent, view) => view.Y - 40));
            RelativeLayout.SetWidthConstraint(layoutPrice, Constraint.RelativeToParent(parent => parent.Width));
            var lblTotalPriceTitle = new Label
            {
                TextColor = Color.Red,
                FontSize = 15,
                FontAttributes = FontAttributes.Bold,
                Text = "Total Price : ",
                HorizontalTextAlignment = TextAlignment.End,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            layoutPrice.Children.Add(lblTotalPriceTitle);
            lblTotalPrice.TextColor = Color.Red;
            lblTotalPrice.FontSize = 15;
            lblTotalPrice.FontAttributes = FontAttributes.Bold;
            lblTotalPrice.Text = "RM 0.00";
            lblTotalPrice.HorizontalTextAlignment = TextAlignment.End;
            lblTotalPrice.HorizontalOptions = LayoutOptions.End;
            layoutPrice.Children.Add(lblTotalPrice);
            ((System.Collections.Generic.ICollection<View>)layoutSheet.Children).Add(layoutPrice);

            layoutCart.Orientation = StackOrientation.Horizontal;
            layoutCart.HeightRequest = 40;
            layoutCart.BackgroundColor = Color.DarkOrange;
            RelativeLayout.SetWidthConstraint(layoutCart, Constraint.RelativeToParent(parent => parent.Width));
            RelativeLayout.SetYConstraint(layoutCart, Constraint.RelativeToParent(parent => parent.Height - 40));
            var addToCartTap = new TapGestureRecognizer();
            addToCartTap.Tapped += AddToCartTapGestureRecognizer_Tapped_;
            layoutCart.GestureRecognizers.Add(addToCartTap);
            var layoutAddToCart = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            var imgAddToCart = new Image
            {
                Source = ImageSource.FromFile("cart.png"),
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 25
            };
            layoutAddToCart.Children.Add(imgAddToCart);
            var lblAddToCart = new Label
            {
                Text = "Add into cart",
                TextColor = Color.White,
                FontSize = 17,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            layoutAddToCart.Children.Add(lblAddToCart);
            layoutCart.Children.Add(layoutAddToCart);
            ((System.Collections.Generic.ICollection<View>)layoutSheet.Children).Add(layoutCart);

            bottomSheet.Content = layoutSheet;
            ((System.Collections.Generic.ICollection<View>)layoutRoot.Children).Add(bottomSheet);
            layoutMain.Children.Add(layoutRoot);
            Content = layoutMain;
        }
    }
}
