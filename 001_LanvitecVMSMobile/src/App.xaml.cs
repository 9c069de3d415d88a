using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Lanvitec.VMS.Base;
[assembly: XamlCompilation(XamlCompilationOptions.Compile)]

namespace Lanvitec.VMS.Mobile
{
    public partial class App : Application
    {
        public App()
        {
            // Registered before anything else so exceptions raised while loading XAML, language or
            // the first page are handled too.
            SSException.HandleUnexpectedException();
            InitializeComponent();

            // The language must be loaded before the login page is built, since its texts are read
            // from it.
            LanguageController.Instance.LoadNewLanguage("en");
            MainPage = new NavigationPage(new frmLogin());
        }

        protected override void OnStart()
        {
            // Handle when your app starts
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    }
}
