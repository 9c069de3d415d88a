/*
 * Header view with a title label and a back image. The Title bindable property pushes its text
 * into lblTitle, and tapping the back image closes the topmost modal page.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile

{

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class viewContentTop : ContentView
	{
		//---------------------------------------------
		//			BINDABLE PROPERTIES
		//---------------------------------------------
		public static readonly BindableProperty TitleProperty =
		BindableProperty.Create(propertyName: "Title",
			returnType: typeof(String),
			declaringType: typeof(viewEntry),
			defaultValue: null,
			defaultBindingMode: BindingMode.OneWay,
			propertyChanged: TitlePropertyChanged);
		//---------------------------------------------
		//				OVERRIDERS
		//---------------------------------------------

		static void TitlePropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			
			(bindable as viewContentTop).lblTitle.Text = newValue?.ToString();
		}

		/// <summary>
		/// A null title clears the label, because both the getter and the change callback use a
		/// null-conditional ToString.
		/// </summary>
		public String Title
		{
			get
			{
				return GetValue(TitleProperty)?.ToString();
			}
			set
			{
				SetValue(TitleProperty, value);
			}
		}

		public viewContentTop()
		{
			InitializeComponent();
		}
		void imgBack_Tapped(object sender, EventArgs e)
		{
			// Pops from the navigation of Application.Current.MainPage, so it removes the topmost
			// modal page no matter which page hosts this header.
			Application.Current.MainPage.Navigation.PopModalAsync();
		}
	}
}
