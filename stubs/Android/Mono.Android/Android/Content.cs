// Stand-in for Mono.Android's Android.Content (Context, Intent, ClipboardManager, ClipData,
// BroadcastReceiver, ContentResolver) and Android.Content.PM: only the members the Droid code calls.
using System;
using AndroidHost;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string ClipboardService = "clipboard";
        public const string KeyguardService = "keyguard";

        private static readonly ContentResolver s_ContentResolver = new ContentResolver();

        public virtual ContentResolver ContentResolver
        {
            get { return s_ContentResolver; }
        }

        /// <summary>
        /// Only the clipboard and keyguard names give a service here, a new object on each call;
        /// any other name gives null, whereas Android knows many more services.
        /// </summary>
        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case ClipboardService:
                    return new ClipboardManager();
                case KeyguardService:
                    return new Android.App.KeyguardManager();
                default:
                    return null;
            }
        }

        /// <summary>
        /// No other app is here to take the intent: it is printed and recorded (Host.Intents).
        /// </summary>
        public virtual void StartActivity(Intent intent)
        {
            Host.RecordIntent(intent);
        }
    }

    public class ContextWrapper : Context
    {
    }

    public sealed class ContentResolver : Java.Lang.Object
    {
    }

    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000,
        ClearTop = 0x04000000
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        private readonly System.Collections.Generic.Dictionary<string, object> m_Extras = new System.Collections.Generic.Dictionary<string, object>();

        public Intent(string action)
        {
            Action = action;
        }

        public string Action { get; set; }

        public string Type { get; private set; }

        public ActivityFlags Flags { get; private set; }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            m_Extras[name] = value;
            return this;
        }

        public object GetExtra(string name)
        {
            object Value;
            return m_Extras.TryGetValue(name, out Value) ? Value : null;
        }

        /// <summary>
        /// Replaces the flags, as on Android.
        /// </summary>
        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public static Intent CreateChooser(Intent target, string title)
        {
            Intent Chooser = new Intent(ActionChooser);
            Chooser.m_Extras[ExtraIntent] = target;
            Chooser.m_Extras[ExtraTitle] = title;
            return Chooser;
        }

        /// <summary>
        /// This stub gives its own short form (action, type and quoted text, or the chooser title
        /// and its target), unlike Android's Intent.toString format.
        /// </summary>
        public override string ToString()
        {
            Intent Target = GetExtra(ExtraIntent) as Intent;
            if (Target != null)
            {
                return "chooser \"" + GetExtra(ExtraTitle) + "\" for " + Target;
            }
            return Action + (Type == null ? "" : " " + Type) + (GetExtra(ExtraText) == null ? "" : " \"" + GetExtra(ExtraText) + "\"");
        }
    }

    public sealed class ClipData : Java.Lang.Object
    {
        private ClipData(string label, string text)
        {
            Label = label;
            Text = text;
        }

        public string Label { get; private set; }

        public string Text { get; private set; }

        public static ClipData NewPlainText(string label, string text)
        {
            return new ClipData(label, text);
        }
    }

    /// <summary>
    /// One clipboard for the whole host: Host.ClipboardText, shared with Xamarin.Essentials.Clipboard.
    /// </summary>
    public sealed class ClipboardManager : Java.Lang.Object
    {
        public ClipData PrimaryClip
        {
            get { return Host.ClipboardText == null ? null : ClipData.NewPlainText("", Host.ClipboardText); }
            // Setting keeps only the text: the label is dropped and reads back as empty, whereas
            // Android keeps the clip's label.
            set { Host.SetClipboard(value == null ? null : value.Text); }
        }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenLayout = 0x100,
        UiMode = 0x200,
        ScreenSize = 0x400,
        SmallestScreenSize = 0x800
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            /// <summary>
            /// Only android_id is known: Host.AndroidId.
            /// </summary>
            public static string GetString(Android.Content.ContentResolver resolver, string name)
            {
                return name == AndroidId ? Host.AndroidId : null;
            }
        }
    }
}
