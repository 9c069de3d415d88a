// Stand-in for Xamarin.Firebase.Messaging: the service base class the Droid FirebaseDelegate
// derives from, and the library's part at the start of the app's process: it makes the service
// that listens to "com.google.firebase.MESSAGING_EVENT" and hands it the registration token
// through OnNewToken. The token is kept in the app's storage, as Firebase keeps it; clearing the
// storage makes a new one. No push message ever arrives here.
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Firebase.Messaging
{
    public class RemoteMessage : Java.Lang.Object
    {
    }

    public class FirebaseMessagingService : Android.App.Service
    {
        private const string MessagingEvent = "com.google.firebase.MESSAGING_EVENT";

        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }

        public virtual void OnNewToken(string token)
        {
        }

        /// <summary>
        /// Hands the app's messaging service (in the assembly given) the token kept under
        /// appDataFolder, making one first if there is none; returns the token, or null when the
        /// app has no such service.
        /// </summary>
        internal static string DeliverToken(Assembly app, string appDataFolder)
        {
            Type Receiver = app.GetTypes().FirstOrDefault(t => typeof(FirebaseMessagingService).IsAssignableFrom(t) && !t.IsAbstract
                && t.GetCustomAttributes<Android.App.IntentFilterAttribute>().Any(f => f.Actions.Contains(MessagingEvent)));
            if (Receiver == null)
            {
                return null;
            }
            string File = Path.Combine(appDataFolder, "shared_prefs", "com.google.firebase.messaging.token");
            if (!System.IO.File.Exists(File))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(File));
                System.IO.File.WriteAllText(File, Guid.NewGuid().ToString("N").Substring(0, 22) + ":APA91b" + Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N"));
            }
            string Token = System.IO.File.ReadAllText(File);
            ((FirebaseMessagingService)Activator.CreateInstance(Receiver)).OnNewToken(Token);
            return Token;
        }
    }
}
