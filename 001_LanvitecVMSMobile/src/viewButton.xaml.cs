/*
 * Wraps an inner button named cmdMain as a reusable view. The bindable BackgroundColor, TextColor
 * and Text properties store their values and, through their change callbacks, copy them onto
 * cmdMain. FontSize writes to cmdMain directly. The inner button's click is raised again as this
 * view's Clicked event.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Lanvitec.VMS.Mobile;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class viewButton : ContentView
    {
		public event EventHandler Clicked;

		/// <summary>
		/// Shares its name with VisualElement's BackgroundColorProperty, so code typed as
		/// viewButton reaches this field, whose callback colors cmdMain.
		/// </summary>
		public static readonly BindableProperty BackgroundColorProperty =
			BindableProperty.Create(propertyName: "BackgroundColor",
			returnType: typeof(Color),
			declaringType: typeof(viewButton),
			defaultValue: null, defaultBindingMode: BindingMode.TwoWay, propertyChanged: BackgroundColorPropertyChanged);
		public static readonly BindableProperty TextColorProperty =
			BindableProperty.Create(propertyName: "TextColor",
			returnType: typeof(Color),
			declaringType: typeof(viewButton),
			defaultValue: null, defaultBindingMode: BindingMode.TwoWay, propertyChanged: TextColorPropertyChanged);
		public static readonly BindableProperty TextProperty =
			BindableProperty.Create(propertyName: "Text",
			returnType: typeof(String),
			declaringType: typeof(viewButton),
			defaultValue: null, defaultBindingMode: BindingMode.TwoWay, propertyChanged: TextPropertyChanged);

		//---------------------------------------------
		//				OVERRIDERS
		//---------------------------------------------
		static void BackgroundColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			// Errors are swallowed, so a value that can't be cast to Color leaves cmdMain's color
			// unchanged.
			try
			{
				(bindable as viewButton).cmdMain.BackgroundColor = (Color)newValue;
			}
			catch { }

		}
		public Color BackgroundColor
		{
			get
			{
				// If the stored value can't be cast to Color, the getter falls back to cmdMain's
				// current color.
				try
				{
					return (Color)GetValue(BackgroundColorProperty);
				}
				catch { }
				return this.cmdMain.BackgroundColor;
			}
			set
			{
				SetValue(BackgroundColorProperty, value);
			}
		}

		static void TextColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			try
			{
				(bindable as viewButton).cmdMain.TextColor = (Color)newValue;
			}
			catch { }
		}
		public Color TextColor
		{
			get
			{
				try
				{
					return ((Color)GetValue(TextColorProperty));
				}
				catch { }
				return Color.Black;
			}
			set
			{
				SetValue(TextColorProperty, value);
			}
		}

		static void TextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			String _value;
			// A null newValue makes ToString throw, and the empty catch leaves cmdMain.Text at its
			// previous value.
			try
			{
				_value = newValue.ToString();

				(bindable as viewButton).cmdMain.Text = _value;
			}
			catch { }

		}
		public String Text
		{
			get
			{
				// An unset or null Text throws on ToString, so the getter then returns
				// cmdMain.Text instead.
				try
				{
					return GetValue(TextProperty).ToString();
				}
				catch { }
				return this.cmdMain.Text;
			}
			set
			{
				SetValue(TextProperty, value);
			}
		}

		/// <summary>
		/// Not bindable: it reads and writes cmdMain.FontSize and keeps no stored value of its own.
		/// </summary>
		public Double FontSize
		{
			get { return this.cmdMain.FontSize; }
			set { this.cmdMain.FontSize = value; }
		}


		//---------------------------------------------
		//				EVENTS
		//---------------------------------------------
		public viewButton()
        {
            InitializeComponent();
        }

		/// <summary>
		/// Raises Clicked only when it has subscribers, and passes the incoming sender through
		/// unchanged rather than this viewButton.
		/// </summary>
		void cmdMain_Clicked(object sender, EventArgs e)
		{
			if (Clicked != null) {
				Clicked(sender, e);
			}
		}
	}


}
