// Stand-in for Xamarin.Firebase.Messaging: the service base class the Droid FirebaseDelegate
// derives from. No push message ever arrives here.
namespace Firebase.Messaging
{
    public class RemoteMessage : Java.Lang.Object
    {
    }

    public class FirebaseMessagingService : Android.App.Service
    {
        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }

        public virtual void OnNewToken(string token)
        {
        }
    }
}
