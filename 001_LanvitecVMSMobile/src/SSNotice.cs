using Xamarin.Forms;

namespace Lanvitec.VMS.Mobile
{
    public class SSNotice
    {
        // ContentPage.Notice : Display a notice to ContentPage if the key isn't store in the application
        public static void Notice(SSContentPage context, string StrKey, string StrTitle, string StrMesasge)
        {

            if (CheckNoticeKeyDontShow(StrKey) == false)
            {
                // The second button label is the cancel choice, so a true result means "Don't show
                // again" was tapped.
                context.DisplayAlert(StrTitle, StrMesasge, "Don't show again", "OK").ContinueWith((task) =>
                {

                    // Save the key to the application if the user click the 'Don't show again' button
                    if (task.Result == true)
                    {
                        // The key is stored only inside the continuation, after the user answers
                        // the alert.
                        Application.Current.Properties[StrKey] = 1;
                        Application.Current.SavePropertiesAsync();
                    }
                });


                // This save runs right after the alert opens, before the user answers, so a key
                // set in the continuation may not be saved here.
                Application.Current.SavePropertiesAsync();
            }
        }


        public static void Notice(SSContentPage context, SSAnnouncement announcement)
        {
            if (CheckNoticeKeyDontShow(announcement.KeyID) == false)
            {
                // Announcements use the page's own dialog, but they are suppressed by the same
                // stored-key check.
                context.AnnoucementDialog.ShowDialog(announcement);
            }
        }





        // Check whether the notice key is exist. 
        // The key will be saved when the user --
        // click 'Don't show again' button
        public static bool CheckNoticeKeyDontShow(string StrKey)
        {
            // Only whether the key exists matters; the stored value is never read.
            return Application.Current.Properties.ContainsKey(StrKey);
        }


        public static void SaveNoticeKeyDontShow(string StrKey)
        {
            Application.Current.Properties[StrKey] = 1;
            Application.Current.SavePropertiesAsync();
        }
    }
}
