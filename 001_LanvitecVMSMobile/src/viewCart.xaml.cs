/*
 * Shows a tappable cart icon with a quantity badge. Taps are passed on through OnTapped, and
 * SetBadgeCount stores the count and shows or hides the badge.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Lanvitec.VMS.Mobile;

namespace Lanvitec.VMS.Mobile
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    [ContentProperty("Child")]
    public partial class viewCart : ContentView
    {
        public event DelegateImageTapped OnTapped;
        public int BadgeCount = 0;
        public viewCart()
        {
            InitializeComponent();
        }
        protected virtual void imgTapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
            if (OnTapped != null)
            {
                OnTapped();
            }
		}
        public void SetBadgeCount(int IntCount)
        {
           
            BadgeCount = IntCount;
            // A count of zero or less hides imgBadge and returns early. BadgeCount still records
            // the value, and lblQuantity keeps its old text.
            if (IntCount <= 0)
            {
                this.imgBadge.IsVisible = false;
                return;
            }
            
            this.lblQuantity.Text = BadgeCount.ToString();
            this.imgBadge.IsVisible = true;
            this.lblQuantity.HorizontalTextAlignment = TextAlignment.Center;
        }
    }
}
