/*
 * A page that shows the image named by the string its creator passes in.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvitec.VMS.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmPermissionRequest : SSContentPage
    {
        public frmPermissionRequest(string StrImageResource)
        {
            InitializeComponent();

            // Needs InitializeComponent first, which builds imgImage; the string converts
            // implicitly to an ImageSource file or URI.
            imgImage.Source = StrImageResource;
        }
    }
}
