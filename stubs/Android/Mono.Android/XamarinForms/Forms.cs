// Stand-in for Xamarin.Forms.Platform.Android's Forms (Init, Context), FormsAppCompatActivity
// and Platform (the global navigation that modal pages reach outside a NavigationPage).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Android.OS;
using AndroidHost;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static global::Android.Content.Context Context { get; private set; }

        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Installs the platform services, the system resources, the renderers and the dialog
        /// handling; may be called again for a new activity.
        /// </summary>
        public static void Init(global::Android.Content.Context activity, Bundle bundle)
        {
            Context = activity;
            Device.PlatformServices = new StandInPlatformServices();
            Device.Info = new StandInDeviceInfo();
            // The idiom is always Phone in this stub, whereas Xamarin.Forms chooses Tablet when
            // the device's smallest screen width is 600 dp or more.
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, StandInResourcesProvider>();
            DependencyService.Register<IDeserializer, StandInDeserializer>();
            // Only ExportRenderer is scanned for here, while Xamarin.Forms also registers its
            // cell, image source handler and font export attributes in Init.
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            Host.SubscribeDialogs();
            IsInitialized = true;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        private Application m_Application;

        internal Platform Platform { get; private set; }

        protected void LoadApplication(Application application)
        {
            if (application == null)
            {
                throw new ArgumentNullException("application");
            }
            if (!Forms.IsInitialized)
            {
                throw new InvalidOperationException("Call Forms.Init (Activity, Bundle) before this");
            }
            m_Application = application;
            Application.SetCurrentApplication(application);
            Platform = new Platform(application);
            application.PropertyChanged += Application_PropertyChanged;
            if (application.MainPage != null)
            {
                Platform.SetPage(application.MainPage);
            }
        }

        private void Application_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "MainPage" && m_Application.MainPage != null)
            {
                Platform.SetPage(m_Application.MainPage);
            }
        }

        /// <summary>
        /// The first start of the activity starts the application.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            if (m_Application != null)
            {
                // Start is sent on every OnStart in this stub, so a second start of the activity
                // sends it again. Xamarin.Forms sends Start only on the first start and sends
                // Resume when a stopped activity restarts.
                m_Application.SendStart();
            }
        }

        /// <summary>
        /// The app goes to sleep when the user leaves it, which saves its properties.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            if (m_Application != null)
            {
                // Sleep is sent as soon as the activity pauses in this stub, while Xamarin.Forms
                // sends it only when the paused activity then stops.
                m_Application.SendSleep();
            }
        }
    }

    /// <summary>
    /// What a page outside any NavigationPage reaches through its Navigation: modal pages are
    /// kept, while stack navigation fails with Android's own message.
    /// </summary>
    internal sealed class Platform : INavigation
    {
        private readonly Application m_Application;
        private readonly NavigationModel m_NavModel = new NavigationModel();

        public Platform(Application application)
        {
            m_Application = application;
        }

        public Page RootPage { get; private set; }

        public IReadOnlyList<Page> ModalStack
        {
            get { return m_NavModel.Modals.ToList(); }
        }

        public IReadOnlyList<Page> NavigationStack
        {
            get { return new List<Page>(); }
        }

        public void SetPage(Page page)
        {
            m_NavModel.Clear();
            m_NavModel.Push(page, null);
            RootPage = page;
            m_Application.NavigationProxy.Inner = this;
            Host.Post(Host.CheckPage);
        }

        public Task PushModalAsync(Page page)
        {
            return PushModalAsync(page, true);
        }

        public Task PushModalAsync(Page page, bool animated)
        {
            m_NavModel.PushModal(page);
            Host.Post(Host.CheckPage);
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync()
        {
            return PopModalAsync(true);
        }

        public Task<Page> PopModalAsync(bool animated)
        {
            Page Modal = m_NavModel.PopModal();
            Host.Post(Host.CheckPage);
            if (!animated)
            {
                return Task.FromResult(Modal);
            }
            // Android ends an animated pop when the slide-out ends, a later turn of the main loop.
            TaskCompletionSource<Page> Done = new TaskCompletionSource<Page>();
            Host.Post(() => Done.SetResult(Modal));
            return Done.Task;
        }

        public Task PushAsync(Page page)
        {
            return PushAsync(page, true);
        }

        public Task PushAsync(Page page, bool animated)
        {
            throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");
        }

        public Task<Page> PopAsync()
        {
            return PopAsync(true);
        }

        public Task<Page> PopAsync(bool animated)
        {
            throw new InvalidOperationException("PopAsync is not supported globally on Android, please use a NavigationPage.");
        }

        public Task PopToRootAsync()
        {
            return PopToRootAsync(true);
        }

        public Task PopToRootAsync(bool animated)
        {
            throw new InvalidOperationException("PopToRootAsync is not supported globally on Android, please use a NavigationPage.");
        }

        public void InsertPageBefore(Page page, Page before)
        {
            throw new InvalidOperationException("InsertPageBefore is not supported globally on Android, please use a NavigationPage.");
        }

        public void RemovePage(Page page)
        {
            throw new InvalidOperationException("RemovePage is not supported globally on Android, please use a NavigationPage.");
        }
    }
}
