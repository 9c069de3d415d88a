/*
 * Menu page whose tap handlers each open a modal page: the vehicle-ID page with mode 0, 1 or 2, or
 * the order list.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmInsuranceMenu : SSContentPage
    {
        public frmInsuranceMenu()
        {
            InitializeComponent();
        }

        void CheckNCDTapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            // Wrapping in a NavigationPage gives the modal its own navigation stack, so it can
            // push further pages.
            Navigation.PushModalAsync(new NavigationPage(new frmInsuranceVehicleID(0)), true); //From NCD       
        }

        void FirstPartyTapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            // Pushed without a NavigationPage wrapper, unlike modes 0 and 2.
            Navigation.PushModalAsync(new frmInsuranceVehicleID(1), true);
        }

        void ThirdPartyTapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            Navigation.PushModalAsync(new NavigationPage(new frmInsuranceVehicleID(2)), true);
        }

        void AllOrderTapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            // Passing false opens the order list without the transition animation.
            Navigation.PushModalAsync(new frmInsuranceOrderList(), false);
        }
    }
}
