/*
 * Wraps an inner text entry (txtEntry) inside a panel (pnlMain) and a frame (frameMain), and
 * exposes bindable Placeholder, Text and BackgroundColor properties whose change callbacks push
 * each new value into those inner controls. Other settings are write-only pass-throughs to the
 * inner entry. Typing re-raises TextChanged and fades a clear icon in or out, but the bindable
 * Text only takes the entry's text when the entry loses focus. Tapping the icon empties the text
 * and refocuses the entry. Error and ResetBackgroundColor switch the panel colour.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class viewEntry : ContentView
    {
        /// <summary>
        /// Re-raised on every keystroke with this view as sender, before Text has been updated;
        /// Text only catches up on unfocus.
        /// </summary>
        public event EventHandler<TextChangedEventArgs> TextChanged;
        /// <summary>
        /// Raised after the entry's text has been copied into Text.
        /// </summary>
        public event EventHandler<FocusEventArgs> UnFocusing;        

        #region PlaceholderProperty
        public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create("Placeholder", typeof(string), typeof(viewEntry), default(string), BindingMode.OneWay, propertyChanged: PlaceholderPropertyChanged);
        static void PlaceholderPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var entryCustomControl = (viewEntry)bindable;
            entryCustomControl.txtEntry.Placeholder = newValue.ToString();
        }
        public string Placeholder
        {
            get
            {
                return GetValue(PlaceholderProperty).ToString();
            }
            set
            {
                SetValue(PlaceholderProperty, value);
            }
        }
        #endregion

        #region TextProperty
        /// <summary>
        /// Two-way by default, so bindings receive the text written in txtEntry_Unfocused.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(viewEntry), (string)null, BindingMode.TwoWay, propertyChanged: TextPropertyChanged);
        static void TextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            try
            {
                viewEntry iObj = (viewEntry)bindable;
                // A null value is shown as an empty entry. The equality check skips the write when
                // the inner entry already holds this text, as it does when txtEntry_Unfocused
                // copies that same text back.
                var text = (string)newValue ?? "";
                if (iObj.txtEntry.Text != text)
                {
                    iObj.txtEntry.Text = text;
                }
            }
            catch
            {
            }
        }
        public string Text
        {
            get
            {
                try
                {
                    // A null value makes ToString throw, and the catch then returns "", so this
                    // getter reports null as "".
                    return GetValue(TextProperty).ToString();
                }
                catch
                {
                }
                return "";
            }
            set
            {
                // The comparison uses the getter, so a stored null counts as "".
                if (Text != value)
                {
                    SetValue(TextProperty, value);
                }
            }
        }
        #endregion

        #region BackgroundColor
        /// <summary>
        /// Hides the inherited BackgroundColor; the colour is applied to pnlMain, not to this view.
        /// </summary>
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create("BackgroundColor", typeof(Color), typeof(viewEntry), null, BindingMode.TwoWay, propertyChanged: BackgroundColorPropertyChanged);
        static void BackgroundColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            try
            {
                var entryCustomControl = (viewEntry)bindable;
                entryCustomControl.pnlMain.BackgroundColor = (Color)newValue;
            }
            catch
            {
            }
        }
        public new Color BackgroundColor
        {
            get
            {
                try
                {
                    return (Color)GetValue(BackgroundColorProperty);
                }
                catch
                {
                }
                // If the stored value cannot be cast to Color, the panel's current colour is
                // returned.
                return pnlMain.BackgroundColor;
            }
            set
            {
                SetValue(BackgroundColorProperty, value);
            }
        }
        #endregion

        /// <summary>
        /// Not bindable: these setters write straight to the inner entry and keep no value here.
        /// </summary>
        public Keyboard Keyboard
        {
            set
            {
                txtEntry.Keyboard = value;
            }
        }
        public int MaxLength
        {
            set{
                txtEntry.MaxLength = value;
            }
        }
        public double FontSize
        {
            set
            {
                txtEntry.FontSize = value;
            }
        }
        public new int Height
        {
            // Reports the rendered height truncated to an int, so 40.7 becomes 40.
            get { return (int)base.Height; }
            set
            {
                // The same request is applied to the view, the panel and the entry so that all
                // three keep one height.
                HeightRequest = value;
                pnlMain.HeightRequest = value;
                txtEntry.HeightRequest = value;
            }
        }
        public int WidthRequested
        {
            // Returns the current rendered width, not the last value set.
            get { return (int)Width; }
            set
            {
                frameMain.HorizontalOptions = LayoutOptions.StartAndExpand;
                frameMain.WidthRequest = value;
            }
        }
        public TextAlignment HorizontalTextAlignment
        {
            set{
                txtEntry.HorizontalTextAlignment = value;
            }
        }
        /// <summary>
        /// Hides the inherited Focus and sends focus to the inner entry; a call made through a
        /// base-class reference runs the inherited method instead.
        /// </summary>
        public new void Focus()
        {
            txtEntry.Focus();
        }
        public bool IsPassword {
            set
            {
                txtEntry.IsPassword = value;
            }
        }
        public viewEntry()
        {
            InitializeComponent();
        }
        void txtEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (TextChanged != null)
            {
                TextChanged(this, e);
            }
            // The clear icon goes to full opacity when there is text and to zero when the entry is
            // empty, over 500 ms.
            imgCross.FadeTo((e.NewTextValue.Length > 0) ? 1: 0, 500, Easing.CubicOut).ContinueWith(t =>
            {
                
            });
        }
        void txtEntry_Unfocused(object sender, FocusEventArgs e)
        {
            // Copies the typed text into the bindable property, which updates two-way bindings.
            this.Text = ((SSEntryPlain)sender).Text;
            if (this.UnFocusing != null)
            {
                this.UnFocusing(this, e);
            }
        }
        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Setting Text to "" empties the inner entry through TextPropertyChanged. That change
            // fires txtEntry_TextChanged, which fades the icon out.
            this.Text = "";
            this.txtEntry.Focus();
        }
        void MainTap_Tapped(object sender, EventArgs e)
        {
            this.txtEntry.Focus();
        }
        public void Error()
        {
            // Error marks the field pink and focuses it. ResetBackgroundColor restores a fixed
            // colour rather than the BackgroundColor property's value.
            pnlMain.BackgroundColor = Color.Pink;
            Focus();
        }
        public void ResetBackgroundColor()
        {
            pnlMain.BackgroundColor = Color.FromRgb(204,238,255);
        }
    }
}
