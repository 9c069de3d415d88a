using Firebase.Messaging;
using Android.App;
using Xamarin.Essentials;

namespace Lanvitec.VMS.Mobile.Droid
{
    /// <summary>
    /// The intent filter on the Firebase messaging event lets Android route incoming push messages
    /// to this service.
    /// </summary>
    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class FirebaseDelegate : FirebaseMessagingService
    {
        public override void OnMessageReceived(RemoteMessage message)
        {
            // Passes each message to the base handling unchanged; custom processing would go here.
            base.OnMessageReceived(message);
        }

        /// <summary>
        /// Firebase hands the device's registration token here; the menu sends it with
        /// SubmitPushToken.
        /// </summary>
        public override void OnNewToken(string token)
        {
            SSGlobal.PushToken = token;
            SSGlobal.PushTokenUpdated = true;
        }
    }
}
