/*
 * Code-behind for a view whose layout is defined in markup; its constructor only loads the
 * compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewHorizontalLine : ContentView
    {
        public ViewHorizontalLine()
        {
            InitializeComponent();
        }
    }
}
