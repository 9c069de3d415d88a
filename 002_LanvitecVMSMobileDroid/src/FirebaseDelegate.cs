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
    }
}
