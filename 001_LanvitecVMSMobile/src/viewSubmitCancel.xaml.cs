/*
 * Reusable view that pairs a submit button with a cancel button. Two bindable text properties copy
 * their values onto the buttons' labels through change callbacks, and each button click is passed
 * on as this view's own event to whatever page hosts it.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class viewSubmitCancel : ContentView
	{
        public static readonly BindableProperty CancelTextProperty = BindableProperty.Create("CancelText", typeof(string), typeof(viewSubmitCancel), null, BindingMode.OneWay, null, CancelTextPropertyChanged);

        /// <summary>
        /// Fires only when the value actually changes; with a null default, the button keeps its
        /// markup text until a different value is set.
        /// </summary>
        static void CancelTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((viewSubmitCancel)bindable).cmdCancel.Text = newValue.ToString();
        }

        public string CancelText
        {
            set
            {
                // Setting through the bindable property lets data bindings and the change callback
                // see the new value.
                SetValue(CancelTextProperty, value);
            }

            get
            {
                return (string)GetValue(CancelTextProperty);
            }
        }

        public static readonly BindableProperty SubmitTextProperty = BindableProperty.Create("SubmitText", typeof(string), typeof(viewSubmitCancel), null, BindingMode.OneWay, null, SubmitTextPropertyChanged);

        static void SubmitTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((viewSubmitCancel)bindable).cmdSubmit.Text = newValue.ToString();
        }

        public string SubmitText
        {
            set
            {
                SetValue(SubmitTextProperty, value);
            }

            get
            {
                return (string)GetValue(SubmitTextProperty);
            }
        }

        public event EventHandler OnSubmit;

        public event EventHandler OnCancel;

        public viewSubmitCancel ()
		{
			InitializeComponent ();
		}

        /// <summary>
        /// Forwards the original sender and args unchanged, so handlers receive the clicked button
        /// rather than this view.
        /// </summary>
        private void cmdSubmit_Clicked(object sender, EventArgs e)
        {
            // With no subscribers the click is silently ignored.
            if(OnSubmit!=null)
                OnSubmit(sender, e);
        }

        private void cmdCancel_Clicked(object sender, EventArgs e)
        {
            if (OnCancel != null)
                OnCancel(sender, e);
        }

       
    }
}
