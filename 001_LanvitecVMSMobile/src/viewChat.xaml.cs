/*
 * Chat icon view that works like the cart view: taps raise OnTapped, and SetBadgeCount either
 * shows the count or hides the badge.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Lanvitec.VMS.Mobile;

namespace Lanvitec.VMS.Mobile
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class viewChat : ContentView
    {
        public event DelegateImageTapped OnTapped;

        public int BadgeCount = 0;

        public viewChat()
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
            // For a count of zero or less, both lblQuantity and imgBadge are hidden. For example,
            // SetBadgeCount(3) shows "3", and a later SetBadgeCount(0) hides both and sets
            // BadgeCount to 0.
            if (IntCount <= 0)
            {
                this.lblQuantity.IsVisible = false;
                this.imgBadge.IsVisible = false;
                return;
            }
            
            this.lblQuantity.Text = BadgeCount.ToString();
            this.imgBadge.IsVisible = true;
            this.lblQuantity.IsVisible = true;
        }
    }
}
