/*
 * Shows a message over the page: ShowDialog sets the label text, makes the view visible and fades
 * it in almost at once, while Hide fades it out over half a second before hiding it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class viewProgressDialog : ContentView
    {
        public string Message
        {
            get => lblMessage.Text;
            set => lblMessage.Text = value;
        }

        public viewProgressDialog()
        {
            InitializeComponent();
        }

        public void ShowDialog(string StrMessage)
        {
            Message = StrMessage;
            IsVisible = true;
            // A one-millisecond fade to full opacity restores the view after an earlier Hide left
            // its opacity at 0.
            this.FadeTo(1, 1);
        }

        public void Hide()
        {
            this.FadeTo(0, 500).ContinueWith(result =>
            {
                // The continuation may run off the main thread, so the visibility change is posted
                // back to it.
                Device.BeginInvokeOnMainThread(() => IsVisible = false);
            });
        }
    }
}
