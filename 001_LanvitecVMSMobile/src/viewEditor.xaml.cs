/*
 * Wraps the entry txtEntry inside panel pnlMain as a text field with a clear button. Bindable
 * Placeholder, Text and BackgroundColor push their new values onto the inner controls through
 * change callbacks. Typing goes the other way: it is written back into Text, re-raised as this
 * view's TextChanged, and fades the clear image imgCross in or out. Tapping the clear image
 * empties Text and refocuses the entry, and Error and ResetBackgroundColor toggle the panel tint.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class viewEditor : ContentView
    {
        #region "# Private Static Methods"
        private static void PlaceholderPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as viewEditor).txtEntry.Placeholder = newValue.ToString() ;
        }
        /// <summary>
        /// Any exception is swallowed, so the entry keeps its previous text.
        /// </summary>
        private static void TextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        { try { (bindable as viewEditor).txtEntry.Text = newValue.ToString(); } catch { } }
        /// <summary>
        /// The color goes to pnlMain, not to this view itself.
        /// </summary>
        private static void BackgroundColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        { try { (bindable as viewEditor).pnlMain.BackgroundColor = (Color)newValue; } catch { } }
        #endregion

        #region "# Public Static Fields"
        public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create("Placeholder", typeof(string),
            typeof(viewEditor), null, propertyChanged: PlaceholderPropertyChanged, defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// TwoWay by default, so text typed into the entry (written back in txtEntry_TextChanged)
        /// reaches a bound source.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string),
            typeof(viewEditor), null, propertyChanged: TextPropertyChanged, defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create("BackgroundColor", typeof(Color),
            typeof(viewEditor), null, propertyChanged: BackgroundColorPropertyChanged, defaultBindingMode: BindingMode.TwoWay);
        #endregion

        #region "# Public Events"
        public event EventHandler<TextChangedEventArgs> TextChanged;
        /// <summary>
        /// Raised with this view as sender when the inner entry loses focus.
        /// </summary>
        public event EventHandler<FocusEventArgs> UnFocusing;
        #endregion

        #region "# Public Properties"
        public string Placeholder { get { return this.GetValue(PlaceholderProperty).ToString(); } set { this.SetValue(PlaceholderProperty, value); } }
        public string Text
        {
            // If the stored value is null, ToString throws and the getter falls back to the
            // entry's current text.
            get { try { return this.GetValue(TextProperty).ToString(); } catch { } return this.txtEntry.Text; }
            set { this.SetValue(TextProperty, value); }
        }
        public Color BackgroundColor
        {
            get
            {
                // If the stored value can't be cast to Color, the panel's current color is
                // returned instead.
                try { return (Color)this.GetValue(BackgroundColorProperty); } catch { }
                return pnlMain.BackgroundColor;
            }
            set { this.SetValue(BackgroundColorProperty, value); }
        }
        public Keyboard Keyboard { set { txtEntry.Keyboard = value; } }
        public int MaxLength { set { txtEntry.MaxLength = value; } }
        public double FontSize { set { this.txtEntry.FontSize = value; } }
        /// <summary>
        /// The setter gives the same height request to this view, the panel and the entry; the
        /// getter returns the laid-out height cut to an int.
        /// </summary>
        public int Height
        {
            get { return (int)base.Height; }
            set
            {
                this.HeightRequest = value;
                pnlMain.HeightRequest = value;
                txtEntry.HeightRequest = value;
            }
        }
        #endregion

        #region "# Constructs"
        public viewEditor()
        {
            InitializeComponent();
        }
        #endregion

        #region "# Public Methods"
        /// <summary>
        /// Replaces the inherited Focus so that focusing this view moves focus into the entry.
        /// </summary>
        public void Focus() { txtEntry.Focus(); }
        #endregion

        #region "# Event Handling"
        void txtEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Writing the entry's own value back into Text does not loop, because the bindable
            // property only raises its change callback when the value actually differs.
            Text = e.NewTextValue;
            if (TextChanged != null) TextChanged(this, e);
            // Fades the cross to opacity 1 when there is text and to 0 when empty, over 500 ms. It
            // then sets IsVisible on the main thread, so hiding relies on opacity alone.
            imgCross.FadeTo((Text.Length > 0 ? 1 : 0), 500, Easing.CubicOut).ContinueWith(t => Device.BeginInvokeOnMainThread(() => { imgCross.IsVisible = true; }));
        }
        void txtEntry_Unfocused(object sender, FocusEventArgs e)
        {
            if (UnFocusing != null) UnFocusing(this, e);
        }
        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // This runs through TextPropertyChanged into the entry, whose TextChanged then fades
            // the cross out.
            Text = "";
            txtEntry.Focus();
        }
        #endregion

        /// <summary>
        /// this.Focus() resolves to the Focus above, so focus lands in the entry.
        /// </summary>
        public void Error()
        {
            pnlMain.BackgroundColor = Color.Pink;
            this.Focus();
        }

        public void ResetBackgroundColor() { pnlMain.BackgroundColor = Color.FromRgb(204, 238, 255); }
    }

}
