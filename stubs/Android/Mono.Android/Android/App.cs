// Stand-in for Mono.Android's Android.App: Activity, Application, Service, ProgressDialog,
// KeyguardManager and the manifest attributes, with only the members the Droid code calls.
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using AndroidHost;

namespace Android.App
{
    /// <summary>
    /// The lifecycle methods are called by the Host, in Android's order (create, start, resume;
    /// pause when the user leaves the app).
    /// </summary>
    public class Activity : ContextWrapper
    {
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }

        internal void PerformCreate(Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
        }

        internal void PerformStart()
        {
            OnStart();
        }

        internal void PerformResume()
        {
            OnResume();
        }

        internal void PerformPause()
        {
            OnPause();
        }
    }

    public class Application : ContextWrapper
    {
        /// <summary>
        /// The application context; the Host sets it before the activity is created.
        /// </summary>
        public static Context Context { get; internal set; }
    }

    public abstract class Service : ContextWrapper
    {
    }

    public class Dialog : Java.Lang.Object
    {
        public Dialog(Context context)
        {
            Context = context;
        }

        public Context Context { get; private set; }

        public bool IsShowing { get; private set; }

        /// <summary>
        /// This stub ignores the flag; on Android it decides whether the back key can dismiss the
        /// dialog.
        /// </summary>
        public void SetCancelable(bool flag)
        {
        }

        /// <summary>
        /// This stub only sets IsShowing and draws nothing, whereas Android puts the dialog's
        /// window on screen.
        /// </summary>
        public virtual void Show()
        {
            IsShowing = true;
        }

        public virtual void Hide()
        {
            IsShowing = false;
        }
    }

    public class AlertDialog : Dialog
    {
        public AlertDialog(Context context) : base(context)
        {
        }

        public string Message { get; private set; }

        public virtual void SetMessage(string message)
        {
            Message = message;
        }
    }

    public enum ProgressDialogStyle
    {
        Spinner = 0,
        Horizontal = 1
    }

    /// <summary>
    /// Printed when shown and hidden.
    /// </summary>
    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context)
        {
        }

        public bool Indeterminate { get; set; }

        /// <summary>
        /// This stub ignores the style; on Android it chooses between a spinner and a horizontal
        /// progress bar.
        /// </summary>
        public void SetProgressStyle(ProgressDialogStyle style)
        {
        }

        public override void Show()
        {
            base.Show();
            Host.Print("[progress] " + Message);
        }

        public override void Hide()
        {
            base.Hide();
            Host.Print("[progress] hidden");
        }
    }

    /// <summary>
    /// The stand-in phone has a secured lock screen.
    /// </summary>
    public sealed class KeyguardManager : Java.Lang.Object
    {
        public bool IsKeyguardSecure
        {
            get { return true; }
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
        public bool Exported { get; set; }
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; private set; }
        public string[] Categories { get; set; }
    }
}
