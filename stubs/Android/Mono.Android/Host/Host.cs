// Part of the stand-in Android host (no Android counterpart): does Android's part of starting
// the app (creates the activity marked MainLauncher and runs its lifecycle), runs the main-thread
// loop (queue, timers, SynchronizationContext), tracks the page shown, and records what the
// device would show the user (alerts, toasts, opened addresses, shares, clipboard, crashes).
// Tests drive it: Start(), RunUntilIdle(), RunUntil(...), CurrentPage, Alerts / Answer(...).
using System;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using System.Threading;
using Android.App;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace AndroidHost
{
    public static partial class Host
    {
        private sealed class HostTimer
        {
            public long Due;
            public TimeSpan Interval;
            public Func<bool> Callback;
        }

        private sealed class MainThreadContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                Host.Post(() => d(state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (IsMainThread)
                {
                    d(state);
                    return;
                }
                using (ManualResetEventSlim Done = new ManualResetEventSlim())
                {
                    Host.Post(() =>
                    {
                        try
                        {
                            d(state);
                        }
                        finally
                        {
                            Done.Set();
                        }
                    });
                    Done.Wait();
                }
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }

        private static readonly object s_Lock = new object();
        private static readonly Queue<Action> s_Queue = new Queue<Action>();
        private static readonly List<HostTimer> s_Timers = new List<HostTimer>();
        private static readonly AutoResetEvent s_Signal = new AutoResetEvent(false);
        private static readonly Stopwatch s_Clock = Stopwatch.StartNew();
        private static readonly MainThreadContext s_Context = new MainThreadContext();
        private static Thread s_MainThread;
        private static object s_DialogSubscriber;
        private static List<Page> s_ShownChain = new List<Page>();
        private static bool s_RanTimer;

        private static readonly List<HostAlert> s_Alerts = new List<HostAlert>();
        private static readonly List<string> s_Toasts = new List<string>();
        private static readonly List<string> s_Opened = new List<string>();
        private static readonly List<string> s_Shared = new List<string>();
        private static readonly List<string> s_Intents = new List<string>();
        private static readonly List<Exception> s_Crashes = new List<Exception>();

        static Host()
        {
            Output = Console.Out;
            DeniedPermissions = new HashSet<string>();
            AndroidId = "a1b2c3d4e5f60718";
            PrinterName = "StandIn Printer";
            PrinterAddress = "00:11:22:AA:BB:CC";
            string PrinterEnv = Environment.GetEnvironmentVariable("VMS_PRINTER_FILE");
            PrinterFile = string.IsNullOrEmpty(PrinterEnv) ? Path.Combine(Path.GetTempPath(), "vms-printer.bin") : PrinterEnv;
            string AppDataEnv = Environment.GetEnvironmentVariable("VMS_APP_DATA");
            AppDataFolder = string.IsNullOrEmpty(AppDataEnv) ? Path.Combine(Path.GetTempPath(), "vms-android-standin") : AppDataEnv;
        }

        /// <summary>Where the host prints what the user would see; null prints nothing.</summary>
        public static TextWriter Output { get; set; }

        /// <summary>Permissions the user refuses; every other one is granted.</summary>
        public static HashSet<string> DeniedPermissions { get; private set; }

        /// <summary>Settings.Secure android_id of the stand-in phone.</summary>
        public static string AndroidId { get; set; }

        /// <summary>The one paired Bluetooth printer.</summary>
        public static string PrinterName { get; set; }

        public static string PrinterAddress { get; set; }

        /// <summary>
        /// The file the printer's socket appends to: $VMS_PRINTER_FILE, else vms-printer.bin in
        /// the temp folder.
        /// </summary>
        public static string PrinterFile { get; set; }

        /// <summary>
        /// The app's private storage, kept between starts as on a phone: $VMS_APP_DATA, else
        /// vms-android-standin in the temp folder. Start points the documents folder, where the
        /// app saves its settings, at its "files" folder (as on Android) through XDG_DOCUMENTS_DIR.
        /// </summary>
        public static string AppDataFolder { get; set; }

        /// <summary>The activity started by Start.</summary>
        public static Activity Activity { get; private set; }

        /// <summary>Raised on the main thread each time the page shown changes.</summary>
        public static event Action<Page> PageChanged;

        /// <summary>Raised when a page shows an alert, action sheet or prompt; a handler may answer it.</summary>
        public static event Action<HostAlert> AlertShown;

        public static bool IsMainThread
        {
            get { return Thread.CurrentThread == s_MainThread; }
        }

        /// <summary>
        /// The page the user sees: the top modal page, else the main page, followed down through
        /// navigation, tabbed and flyout pages.
        /// </summary>
        public static Page CurrentPage
        {
            get { return GetShownChain().LastOrDefault(); }
        }

        /// <summary>Every alert, action sheet and prompt shown since Start, answered or not.</summary>
        public static IReadOnlyList<HostAlert> Alerts
        {
            get { lock (s_Lock) { return s_Alerts.ToList(); } }
        }

        public static IReadOnlyList<HostAlert> PendingAlerts
        {
            get { lock (s_Lock) { return s_Alerts.Where(a => !a.IsAnswered).ToList(); } }
        }

        public static HostAlert LastAlert
        {
            get { lock (s_Lock) { return s_Alerts.LastOrDefault(); } }
        }

        public static IReadOnlyList<string> Toasts
        {
            get { lock (s_Lock) { return s_Toasts.ToList(); } }
        }

        /// <summary>Addresses and files opened (Launcher.OpenAsync, Device.OpenUri).</summary>
        public static IReadOnlyList<string> Opened
        {
            get { lock (s_Lock) { return s_Opened.ToList(); } }
        }

        /// <summary>Texts handed to the share sheet.</summary>
        public static IReadOnlyList<string> Shared
        {
            get { lock (s_Lock) { return s_Shared.ToList(); } }
        }

        /// <summary>Intents started for other apps.</summary>
        public static IReadOnlyList<string> Intents
        {
            get { lock (s_Lock) { return s_Intents.ToList(); } }
        }

        /// <summary>Exceptions that reached the main loop; on a phone each would end the app.</summary>
        public static IReadOnlyList<Exception> Crashes
        {
            get { lock (s_Lock) { return s_Crashes.ToList(); } }
        }

        public static string ClipboardText { get; private set; }

        /// <summary>
        /// Starts the app as Android does: makes the activity marked [Activity(MainLauncher = true)]
        /// (searched in the loaded assemblies, then in the application folder), calls OnCreate,
        /// OnStart and OnResume, then runs the main loop until idle. The calling thread becomes
        /// the main thread. Records of an earlier start are cleared.
        /// </summary>
        public static Activity Start(Type activityType = null)
        {
            lock (s_Lock)
            {
                s_Queue.Clear();
                s_Timers.Clear();
                s_Alerts.Clear();
                s_Toasts.Clear();
                s_Opened.Clear();
                s_Shared.Clear();
                s_Intents.Clear();
                s_Crashes.Clear();
            }
            s_ShownChain = new List<Page>();
            ClipboardText = null;
            BindMainThread();
            if (activityType == null)
            {
                activityType = FindLauncherActivity();
            }
            Print("[host] starting " + activityType.FullName);
            Directory.CreateDirectory(Path.Combine(AppDataFolder, "files"));
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", Path.Combine(AppDataFolder, "files"));
            global::Android.App.Application.Context = new global::Android.App.Application();
            Plugin.Media.CrossMedia.Current = new Plugin.Media.MediaImplementation();
            Activity = (Activity)Activator.CreateInstance(activityType);
            Activity.PerformCreate(null);
            Activity.PerformStart();
            Activity.PerformResume();
            Firebase.Messaging.FirebaseMessagingService.DeliverToken(activityType.Assembly, AppDataFolder);
            CheckPage();
            RunUntilIdle();
            return Activity;
        }

        /// <summary>
        /// The user leaves the app (as before closing it): the activity pauses, and the main loop
        /// runs until idle.
        /// </summary>
        public static void Leave()
        {
            Activity.PerformPause();
            RunUntilIdle();
        }

        /// <summary>
        /// Deletes the app's private storage, as "Clear storage" does on a phone. Settings the
        /// app already read into static fields stay until the process ends.
        /// </summary>
        public static void ClearAppData()
        {
            // A thread of the app may still be writing a file there; the delete is tried again.
            for (int Attempt = 0; Directory.Exists(AppDataFolder); Attempt++)
            {
                try
                {
                    Directory.Delete(AppDataFolder, true);
                }
                catch (IOException) when (Attempt < 20)
                {
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// Runs the main loop until nothing was posted to it for quietMilliseconds (timers, such
        /// as a ticker's animation, do not count); false if timeoutMilliseconds passed first.
        /// </summary>
        public static bool RunUntilIdle(int quietMilliseconds = 100, int timeoutMilliseconds = 30000)
        {
            BindMainThread();
            CheckPage();
            Stopwatch Total = Stopwatch.StartNew();
            Stopwatch Quiet = Stopwatch.StartNew();
            while (Total.ElapsedMilliseconds < timeoutMilliseconds)
            {
                int Wait = (int)Math.Max(1, quietMilliseconds - Quiet.ElapsedMilliseconds);
                if (RunOne(Wait) && !s_RanTimer)
                {
                    Quiet.Restart();
                }
                else if (Quiet.ElapsedMilliseconds >= quietMilliseconds)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Runs the main loop until the condition holds (checked between items); false if
        /// timeoutMilliseconds passed first.
        /// </summary>
        public static bool RunUntil(Func<bool> condition, int timeoutMilliseconds = 10000)
        {
            BindMainThread();
            CheckPage();
            Stopwatch Total = Stopwatch.StartNew();
            while (true)
            {
                if (condition())
                {
                    return true;
                }
                long Left = timeoutMilliseconds - Total.ElapsedMilliseconds;
                if (Left <= 0)
                {
                    return false;
                }
                RunOne((int)Math.Min(Left, 20));
            }
        }

        /// <summary>Runs the main loop for the given time.</summary>
        public static void RunFor(int milliseconds)
        {
            Stopwatch Total = Stopwatch.StartNew();
            RunUntil(() => Total.ElapsedMilliseconds >= milliseconds, milliseconds + 1000);
        }

        /// <summary>Queues work for the main thread (Device.BeginInvokeOnMainThread lands here).</summary>
        public static void Post(Action action)
        {
            lock (s_Lock)
            {
                s_Queue.Enqueue(action);
            }
            s_Signal.Set();
        }

        /// <summary>Runs callback on the main thread after each interval while it returns true.</summary>
        public static void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            lock (s_Lock)
            {
                s_Timers.Add(new HostTimer { Due = s_Clock.ElapsedMilliseconds + (long)interval.TotalMilliseconds, Interval = interval, Callback = callback });
            }
            s_Signal.Set();
        }

        /// <summary>Answers the oldest pending alert: true presses accept, false cancel.</summary>
        public static void Answer(bool accept)
        {
            OldestPending().Answer(accept);
        }

        /// <summary>Answers the oldest pending dialog with a button's text or a prompt's text.</summary>
        public static void Answer(string text)
        {
            OldestPending().Answer(text);
        }

        /// <summary>
        /// An element of the page shown by its x:Name, searched in every XAML name scope on the page.
        /// </summary>
        public static T Find<T>(string name) where T : class
        {
            return FindIn(CurrentPage, name) as T;
        }

        /// <summary>
        /// Sets the text of the named Entry or Editor shown on the page (or of the one inside a
        /// named view that wraps it; in a list row, the first such row's; NAME@N, list row N's),
        /// between the focus in and out a finger gives it; a named DatePicker takes the date
        /// (yyyy-MM-dd) as its date dialog would set it.
        /// </summary>
        public static void Type(string name, string text)
        {
            int Row = RowOf(ref name);
            Element Target = Row >= 0 ? RowAt(Row).Select(c => Visible(c).FirstOrDefault(e => e.StyleId == name)).FirstOrDefault(e => e != null)
                : Find<Element>(name) ?? Visible(CurrentPage).FirstOrDefault(e => e.StyleId == name);
            if (Target is DatePicker && IsShown(Target))
            {
                ((DatePicker)Target).Date = DateTime.ParseExact(text, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                return;
            }
            InputView Input = FirstInput(Target);
            if (Input == null || !IsShown(Input))
            {
                throw new InvalidOperationException("No Entry or Editor shown named " + name + " on " + CurrentPage);
            }
            SetFocused(Input, true);
            Input.Text = text;
            SetFocused(Input, false);
        }

        /// <summary>Writes a line to Output.</summary>
        public static void Print(string line)
        {
            TextWriter Writer = Output;
            if (Writer == null)
            {
                return;
            }
            lock (Writer)
            {
                Writer.WriteLine(line);
                Writer.Flush();
            }
        }

        internal static void RecordToast(string text)
        {
            lock (s_Lock)
            {
                s_Toasts.Add(text);
            }
            Print("[toast] " + text);
        }

        internal static void RecordOpen(string address)
        {
            lock (s_Lock)
            {
                s_Opened.Add(address);
            }
            Print("[open] " + address);
        }

        internal static void RecordShare(string text)
        {
            lock (s_Lock)
            {
                s_Shared.Add(text);
            }
            Print("[share] " + text);
        }

        internal static void RecordIntent(global::Android.Content.Intent intent)
        {
            lock (s_Lock)
            {
                s_Intents.Add(intent.ToString());
            }
            Print("[intent] " + intent);
        }

        internal static void SetClipboard(string text)
        {
            ClipboardText = text;
            Print("[clipboard] " + text);
        }

        internal static void SubscribeDialogs()
        {
            if (s_DialogSubscriber != null)
            {
                MessagingCenter.Unsubscribe<Page, AlertArguments>(s_DialogSubscriber, Page.AlertSignalName);
                MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(s_DialogSubscriber, Page.ActionSheetSignalName);
                MessagingCenter.Unsubscribe<Page, PromptArguments>(s_DialogSubscriber, Page.PromptSignalName);
            }
            s_DialogSubscriber = new object();
            MessagingCenter.Subscribe<Page, AlertArguments>(s_DialogSubscriber, Page.AlertSignalName, (page, args) => ShowAlert(new HostAlert(page, args)));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(s_DialogSubscriber, Page.ActionSheetSignalName, (page, args) => ShowAlert(new HostAlert(page, args)));
            MessagingCenter.Subscribe<Page, PromptArguments>(s_DialogSubscriber, Page.PromptSignalName, (page, args) => ShowAlert(new HostAlert(page, args)));
        }

        /// <summary>
        /// Brings the pages shown up to date: pages no longer shown disappear; the new ones become
        /// platform-enabled (so their pending alerts are raised) and appear, as their renderers
        /// would make them on a phone.
        /// </summary>
        internal static void CheckPage()
        {
            List<Page> Chain = GetShownChain();
            Page Leaf = Chain.LastOrDefault();
            if (Leaf == s_ShownChain.LastOrDefault())
            {
                return;
            }
            List<Page> Old = s_ShownChain;
            s_ShownChain = Chain;
            for (int i = Old.Count - 1; i >= 0; i--)
            {
                if (!Chain.Contains(Old[i]))
                {
                    ((IPageController)Old[i]).SendDisappearing();
                }
            }
            foreach (Page Shown in Chain)
            {
                Shown.IsPlatformEnabled = true;
            }
            if (Leaf != null)
            {
                Print("[page] " + Leaf.GetType().Name);
            }
            foreach (Page Shown in Chain)
            {
                ((IPageController)Shown).SendAppearing();
                RenderWebViews(Shown);
            }
            Action<Page> Handler = PageChanged;
            if (Handler != null)
            {
                Handler(Leaf);
            }
        }

        private static void ShowAlert(HostAlert alert)
        {
            lock (s_Lock)
            {
                s_Alerts.Add(alert);
            }
            Print(alert.ToString());
            Action<HostAlert> Handler = AlertShown;
            if (Handler != null)
            {
                Handler(alert);
            }
        }

        private static HostAlert OldestPending()
        {
            HostAlert Pending = PendingAlerts.FirstOrDefault();
            if (Pending == null)
            {
                throw new InvalidOperationException("No alert is waiting for an answer");
            }
            return Pending;
        }

        private static List<Page> GetShownChain()
        {
            List<Page> Chain = new List<Page>();
            Xamarin.Forms.Application App = Xamarin.Forms.Application.Current;
            FormsAppCompatActivity FormsActivity = Activity as FormsAppCompatActivity;
            if (App == null)
            {
                return Chain;
            }
            Page Shown = App.MainPage;
            if (FormsActivity != null && FormsActivity.Platform != null && FormsActivity.Platform.ModalStack.Count > 0)
            {
                Shown = FormsActivity.Platform.ModalStack.Last();
            }
            while (Shown != null && !Chain.Contains(Shown))
            {
                Chain.Add(Shown);
                if (Shown is IPageContainer<Page>)
                {
                    Shown = ((IPageContainer<Page>)Shown).CurrentPage;
                }
                else if (Shown is FlyoutPage)
                {
                    Shown = ((FlyoutPage)Shown).Detail;
                }
                else
                {
                    Shown = null;
                }
            }
            return Chain;
        }

        private static object FindIn(Element element, string name)
        {
            if (element == null)
            {
                return null;
            }
            INameScope Scope = NameScope.GetNameScope(element);
            object Found = Scope == null ? null : Scope.FindByName(name);
            if (Found != null)
            {
                return Found;
            }
            foreach (Element Child in ((IElementController)element).LogicalChildren)
            {
                Found = FindIn(Child, name);
                if (Found != null)
                {
                    return Found;
                }
            }
            return null;
        }

        private static InputView FirstInput(Element element)
        {
            if (element == null || element is InputView)
            {
                return (InputView)element;
            }
            return ((IElementController)element).LogicalChildren.Select(FirstInput).FirstOrDefault(i => i != null);
        }

        /// <summary>What a renderer does when the native field gains or loses focus.</summary>
        private static void SetFocused(VisualElement element, bool focused)
        {
            BindablePropertyKey Key = (BindablePropertyKey)typeof(VisualElement).GetField("IsFocusedPropertyKey", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);
            ((IElementController)element).SetValueFromRenderer(Key, focused);
        }

        private static void BindMainThread()
        {
            s_MainThread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(s_Context);
        }

        /// <summary>
        /// Runs one queued item or due timer, waiting up to waitMilliseconds for one; false if
        /// none ran.
        /// </summary>
        private static bool RunOne(int waitMilliseconds)
        {
            Action Work = TakeWork();
            if (Work == null)
            {
                long Wait = waitMilliseconds;
                lock (s_Lock)
                {
                    foreach (HostTimer Timer in s_Timers)
                    {
                        Wait = Math.Min(Wait, Timer.Due - s_Clock.ElapsedMilliseconds);
                    }
                }
                if (Wait > 0)
                {
                    s_Signal.WaitOne((int)Wait);
                }
                Work = TakeWork();
            }
            if (Work == null)
            {
                return false;
            }
            try
            {
                Work();
                CheckPage();
            }
            catch (Exception e)
            {
                Crash(e);
            }
            return true;
        }

        private static Action TakeWork()
        {
            lock (s_Lock)
            {
                s_RanTimer = s_Queue.Count == 0;
                if (s_Queue.Count > 0)
                {
                    return s_Queue.Dequeue();
                }
                long Now = s_Clock.ElapsedMilliseconds;
                HostTimer Due = s_Timers.Where(t => t.Due <= Now).OrderBy(t => t.Due).FirstOrDefault();
                if (Due == null)
                {
                    return null;
                }
                s_Timers.Remove(Due);
                return () =>
                {
                    if (Due.Callback())
                    {
                        lock (s_Lock)
                        {
                            Due.Due = s_Clock.ElapsedMilliseconds + (long)Due.Interval.TotalMilliseconds;
                            s_Timers.Add(Due);
                        }
                    }
                };
            }
        }

        private static void Crash(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            lock (s_Lock)
            {
                s_Crashes.Add(e);
            }
            Print("[crash] " + e);
        }

        private static Type FindLauncherActivity()
        {
            foreach (Assembly Loaded in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type Found = FindLauncherActivity(Loaded);
                if (Found != null)
                {
                    return Found;
                }
            }
            HashSet<string> LoadedNames = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name));
            foreach (string File in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                if (LoadedNames.Contains(Path.GetFileNameWithoutExtension(File)) || !ReferencesMonoAndroid(File))
                {
                    continue;
                }
                Type Found = FindLauncherActivity(Assembly.LoadFrom(File));
                if (Found != null)
                {
                    return Found;
                }
            }
            throw new InvalidOperationException("No activity marked [Activity(MainLauncher = true)] in " + AppContext.BaseDirectory);
        }

        private static Type FindLauncherActivity(Assembly assembly)
        {
            Type[] Types;
            try
            {
                Types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                Types = e.Types.Where(t => t != null).ToArray();
            }
            return Types.FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract && t.GetCustomAttributes<ActivityAttribute>().Any(a => a.MainLauncher));
        }

        private static bool ReferencesMonoAndroid(string file)
        {
            try
            {
                using (FileStream Stream = System.IO.File.OpenRead(file))
                using (PEReader Reader = new PEReader(Stream))
                {
                    if (!Reader.HasMetadata)
                    {
                        return false;
                    }
                    MetadataReader Metadata = Reader.GetMetadataReader();
                    return Metadata.AssemblyReferences.Any(r => Metadata.GetString(Metadata.GetAssemblyReference(r).Name) == "Mono.Android");
                }
            }
            catch (BadImageFormatException)
            {
                return false;
            }
        }
    }
}
