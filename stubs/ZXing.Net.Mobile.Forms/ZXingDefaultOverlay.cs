// Stand-in for ZXing.Net.Mobile.Forms' ZXingDefaultOverlay (not served here): only the members
// this app calls.
using Xamarin.Forms;

namespace ZXing.Net.Mobile.Forms
{
    /// <summary>
    /// The text laid over the camera preview: a line at the top and one at the bottom.
    /// </summary>
    public class ZXingDefaultOverlay : Grid
    {
        public static readonly BindableProperty TopTextProperty =
            BindableProperty.Create(nameof(TopText), typeof(string), typeof(ZXingDefaultOverlay), string.Empty,
                propertyChanged: (bindable, oldValue, newValue) => ((ZXingDefaultOverlay)bindable).m_LblTop.Text = (string)newValue);

        public static readonly BindableProperty BottomTextProperty =
            BindableProperty.Create(nameof(BottomText), typeof(string), typeof(ZXingDefaultOverlay), string.Empty,
                propertyChanged: (bindable, oldValue, newValue) => ((ZXingDefaultOverlay)bindable).m_LblBottom.Text = (string)newValue);

        public static readonly BindableProperty ShowFlashButtonProperty =
            BindableProperty.Create(nameof(ShowFlashButton), typeof(bool), typeof(ZXingDefaultOverlay), false);

        private readonly Label m_LblTop;
        private readonly Label m_LblBottom;

        public ZXingDefaultOverlay()
        {
            VerticalOptions = LayoutOptions.FillAndExpand;
            HorizontalOptions = LayoutOptions.FillAndExpand;

            RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            // The middle row is left empty in this stub, so the preview shows through with nothing
            // on it. The library's overlay draws a red line across that row and adds a flash
            // button that ShowFlashButton shows or hides.
            RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });
            RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            m_LblTop = new Label
            {
                TextColor = Color.White,
                BackgroundColor = Color.Black,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            Children.Add(m_LblTop, 0, 0);

            m_LblBottom = new Label
            {
                TextColor = Color.White,
                BackgroundColor = Color.Black,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            Children.Add(m_LblBottom, 0, 2);
        }

        public string TopText
        {
            get { return (string)GetValue(TopTextProperty); }
            set { SetValue(TopTextProperty, value); }
        }

        public string BottomText
        {
            get { return (string)GetValue(BottomTextProperty); }
            set { SetValue(BottomTextProperty, value); }
        }

        /// <summary>
        /// Whether a torch button is offered; there is no torch here, so none is shown.
        /// </summary>
        public bool ShowFlashButton
        {
            get { return (bool)GetValue(ShowFlashButtonProperty); }
            set { SetValue(ShowFlashButtonProperty, value); }
        }
    }
}
