/*
 * A tappable tile that shows an image above a text label. Text is a bindable property, and its
 * change handler copies each new value into lblText. ImageSource and ImageHeightRequest pass
 * straight through to imgIcon and are not bindable. Main_Tapped forwards the tap to OnClick, with
 * this view as the sender.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
    /// <summary>
    /// A menu tile: the icon above, the text below; a tap anywhere on it raises OnClick.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewIconButtonUpDown : Frame
    {
        public event EventHandler OnClick;

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(propertyName: "Text",
            returnType: typeof(String),
            declaringType: typeof(ViewIconButtonUpDown),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: TextPropertyChanged);

        /// <summary>
        /// A null value clears the label. The cast assumes the property is only ever set on this
        /// view type.
        /// </summary>
        static void TextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as ViewIconButtonUpDown).lblText.Text = newValue?.ToString();
        }

        public ViewIconButtonUpDown()
        {
            InitializeComponent();
        }

        public String Text
        {
            get { return (String)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public ImageSource ImageSource
        {
            get { return imgIcon.Source; }
            set { imgIcon.Source = value; }
        }

        public double ImageHeightRequest
        {
            get { return imgIcon.HeightRequest; }
            set { imgIcon.HeightRequest = value; }
        }

        void Main_Tapped(object sender, EventArgs e)
        {
            // When no handler is attached, the tap does nothing.
            OnClick?.Invoke(this, e);
        }
    }
}
