/*
 * Holds the fields for the controls of the product detail page, and two classes that build list
 * items in code. Each template keeps the owning page in root and wires its gestures to that page's
 * handlers, so root must be set before LoadDataTemplate runs. The carousel template makes an image
 * bound to the item's URL. The detail template makes a horizontal row bound to the item's Detail
 * object and CartQuantity. Its minus and plus frames each carry the row's Detail.GUID in a hidden
 * label, registered under a name, so a handler can tell which variant was tapped.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Lanvitec.VMS.Mobile
{
    /// <summary>
    /// The controls that InitializeComponent in frmShoppingProductDetail.Layout.cs builds, and the
    /// item templates of its image carousel and its product detail list.
    /// </summary>
    public partial class frmShoppingProductDetail
    {
        private AbsoluteLayout layoutMain;
        private Image imgBack, imgCountry, imgShop, imgProductImageUpDown, imgSheetUpDown;
        private StackLayout layoutContent, layoutDescription, layoutHTML, layoutOther, layoutRelated, layoutImage, layoutCartTop, layoutPrice, layoutCart;
        private PanCardView.CarouselView caro;
        private Label lblProductName, lblDescription, lblBrand, lblMadeIn, lblMerchant, lblPrice, lblQuantity, lblTotalPrice;
        private WebView webHTML;
        private Frame bottomSheet, MinusIcon, PlusIcon;
        private viewCart cmdCart;
        private SSListView lstProductDetail;

        /// <summary>
        /// One picture of the product (an SSCarouselImage); a tap opens it full size.
        /// </summary>
        private class CarouselItemTemplate
        {
            public frmShoppingProductDetail root;
            public object[] parentValues;

            public object LoadDataTemplate()
            {
                // AspectFit shows the whole picture, leaving empty bands where its shape differs
                // from the carousel's.
                Image image = new Image { Aspect = Aspect.AspectFit };
                image.SetBinding(Image.SourceProperty, "URL");

                TapGestureRecognizer tap = new TapGestureRecognizer();
                // Every image calls the same page handler; the tapped image is the sender, and its
                // BindingContext is the carousel item.
                tap.Tapped += root.TapGestureRecognizer_Tapped;
                image.GestureRecognizers.Add(tap);

                return image;
            }
        }

        /// <summary>
        /// One variant of the product (an SSShoppingCartProductDetail) with its picture, price and
        /// the minus and plus buttons, which carry the variant GUID in a hidden label.
        /// </summary>
        private class ProductDetailItemTemplate
        {
            public frmShoppingProductDetail root;
            public object[] parentValues;

            public object LoadDataTemplate()
            {
                // A fixed 60 by 60 size keeps every row's thumbnail the same, whatever the size of
                // the source picture.
                SSImage image = new SSImage { WidthRequest = 60, HeightRequest = 60 };
                image.SetBinding(Image.SourceProperty, "Detail.Image");
                TapGestureRecognizer imageTap = new TapGestureRecognizer();
                imageTap.Tapped += root.ProductDetailTapGestureRecognizer_Tapped;
                image.GestureRecognizers.Add(imageTap);

                Label lblDetail = new Label { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
                lblDetail.SetBinding(Label.TextProperty, "Detail.Description");
                Label lblDetailPrice = new Label { TextColor = Color.Red, VerticalOptions = LayoutOptions.Center };
                // The text shown is PriceRM exactly as the item gives it; nothing here formats it.
                lblDetailPrice.SetBinding(Label.TextProperty, "Detail.PriceRM");
                Label lblCartQuantity = new Label { WidthRequest = 20, HorizontalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center };
                // Bound, so the count between the two buttons follows CartQuantity as long as the
                // item raises change notifications.
                lblCartQuantity.SetBinding(Label.TextProperty, "CartQuantity");

                StackLayout layout = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = new Thickness(5) };
                layout.Children.Add(image);
                layout.Children.Add(lblDetail);
                layout.Children.Add(lblDetailPrice);
                layout.Children.Add(CreateButton("-", "lblMinusProductGUID", root.MinusTapGestureRecognizer_Tapped));
                layout.Children.Add(lblCartQuantity);
                layout.Children.Add(CreateButton("+", "lblPlusProductGUID", root.PlusTapGestureRecognizer_Tapped));

                // Returns a cell rather than a bare view, unlike the carousel template, because
                // the detail list takes cells.
                return new ViewCell { View = layout };
            }

            private Frame CreateButton(string StrText, string StrGUIDName, System.EventHandler handler)
            {
                // The label is hidden: it only carries the GUID for the tap handler and is never
                // displayed.
                Label lblGUID = new Label { IsVisible = false };
                lblGUID.SetBinding(Label.TextProperty, "Detail.GUID");

                StackLayout layout = new StackLayout();
                layout.Children.Add(new Label { Text = StrText, TextColor = Color.White, HorizontalTextAlignment = TextAlignment.Center });
                layout.Children.Add(lblGUID);

                // Each button gets its own name scope. This way the same name can repeat in every
                // row, and in both buttons of a row, without a clash. A lookup by that name inside
                // the tapped frame's content finds only this row's label.
                NameScope scope = new NameScope();
                NameScope.SetNameScope(layout, scope);
                ((INameScope)scope).RegisterName(StrGUIDName, lblGUID);

                TapGestureRecognizer tap = new TapGestureRecognizer();
                // The recognizer sits on the whole frame, so the sender is the frame, and its
                // Content is the layout that holds the named label.
                tap.Tapped += handler;

                Frame frame = new Frame { BackgroundColor = Color.Red, CornerRadius = 10, Padding = 0, WidthRequest = 30, HeightRequest = 30, Content = layout };
                frame.GestureRecognizers.Add(tap);
                return frame;
            }
        }
    }
}
