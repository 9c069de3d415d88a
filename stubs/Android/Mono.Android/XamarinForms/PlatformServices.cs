// Stand-in for the platform services that Xamarin.Forms.Platform.Android installs in Forms.Init
// (AndroidPlatformServices, the Android ticker, device info, system resources and the store of
// Application.Properties): the main thread is the Host's queue, and sizes are those of a
// 1080x2340 phone at 420 dpi.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using AndroidHost;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    internal sealed class StandInPlatformServices : IPlatformServices
    {
        private static readonly HttpClient s_Http = new HttpClient();

        public bool IsInvokeRequired
        {
            get { return !Host.IsMainThread; }
        }

        public OSAppTheme RequestedTheme
        {
            // This stub always reports Light, while Xamarin.Forms reads the night-mode bits of the
            // current UI configuration.
            get { return OSAppTheme.Light; }
        }

        public string RuntimePlatform
        {
            get { return Device.Android; }
        }

        public void BeginInvokeOnMainThread(Action action)
        {
            Host.Post(action);
        }

        public Ticker CreateTicker()
        {
            return new StandInTicker();
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input)
        {
            return GetMD5Hash(input);
        }

        public string GetMD5Hash(string input)
        {
            byte[] Hash = MD5.HashData(Encoding.UTF8.GetBytes(input));
            return string.Concat(Hash.Select(b => b.ToString("x2")));
        }

        /// <summary>
        /// Android's named sizes in scaled pixels.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro:
                    return 10;
                case NamedSize.Small:
                    return 14;
                case NamedSize.Medium:
                    return 17;
                case NamedSize.Large:
                    return 22;
                case NamedSize.Body:
                    return 16;
                case NamedSize.Caption:
                    return 12;
                case NamedSize.Header:
                    return 96;
                case NamedSize.Title:
                    return 24;
                case NamedSize.Subtitle:
                    return 16;
                default:
                    return 14;
            }
        }

        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            HttpResponseMessage Response = await s_Http.GetAsync(uri, cancellationToken).ConfigureAwait(false);
            if (!Response.IsSuccessStatusCode)
            {
                return null;
            }
            return await Response.Content.ReadAsStreamAsync().ConfigureAwait(false);
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            return new StandInIsolatedStorage();
        }

        public void OpenUriAction(Uri uri)
        {
            // The URI is only recorded in this stub, while Xamarin.Forms starts an Android view
            // intent for it so that another app opens it.
            Host.RecordOpen(uri.ToString());
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Host.StartTimer(interval, callback);
        }

        public void QuitApplication()
        {
            Host.Print("[quit]");
        }

        /// <summary>
        /// Nothing is drawn, so every native view measures the same.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            return new SizeRequest(new Size(100, 40));
        }
    }

    /// <summary>
    /// Animation frames every 16 ms on the main thread while animations run.
    /// </summary>
    internal sealed class StandInTicker : Ticker
    {
        private int m_Generation;

        protected override void EnableTimer()
        {
            int Generation = ++m_Generation;
            Host.StartTimer(TimeSpan.FromMilliseconds(16), () =>
            {
                if (Generation != m_Generation)
                {
                    return false;
                }
                SendSignals();
                return Generation == m_Generation;
            });
        }

        protected override void DisableTimer()
        {
            m_Generation++;
        }
    }

    internal sealed class StandInDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize
        {
            get { return new Size(1080, 2340); }
        }

        public override Size ScaledScreenSize
        {
            get { return new Size(1080 / ScalingFactor, 2340 / ScalingFactor); }
        }

        public override double ScalingFactor
        {
            // The density is fixed at 420 dpi over Android's 160 dpi baseline, and 420 / 160 =
            // 2.625, so ScaledScreenSize comes to about 411.4 by 891.4. Xamarin.Forms reads this
            // factor from the display metrics.
            get { return 2.625; }
        }
    }

    internal sealed class StandInResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            // This stub returns an empty dictionary, so Device.Styles keys such as TitleStyle find
            // nothing, while Xamarin.Forms fills them from Android's text appearances.
            return new ResourceDictionary();
        }
    }

    /// <summary>
    /// The app's private storage: the Host's AppDataFolder.
    /// </summary>
    internal sealed class StandInIsolatedStorage : IIsolatedStorageFile
    {
        private static string Full(string path)
        {
            return Path.Combine(Host.AppDataFolder, path);
        }

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Full(path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path)
        {
            return Task.FromResult(Directory.Exists(Full(path)));
        }

        public Task<bool> GetFileExistsAsync(string path)
        {
            return Task.FromResult(File.Exists(Full(path)));
        }

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path)
        {
            return Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
        }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
        {
            return OpenFileAsync(path, mode, access, FileShare.Read);
        }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Full(path)));
            return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }
    }

    /// <summary>
    /// Application.Properties, kept in the app's private storage and read back at the next start.
    /// </summary>
    internal sealed class StandInDeserializer : IDeserializer
    {
        private const string PropertyStoreFile = "PropertyStore.forms";

        public async Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            IIsolatedStorageFile Store = Device.PlatformServices.GetUserStoreForApplication();
            if (!await Store.GetFileExistsAsync(PropertyStoreFile).ConfigureAwait(false))
            {
                return null;
            }
            using (Stream Saved = await Store.OpenFileAsync(PropertyStoreFile, FileMode.Open, FileAccess.Read).ConfigureAwait(false))
            {
                return (IDictionary<string, object>)new DataContractSerializer(typeof(Dictionary<string, object>)).ReadObject(Saved);
            }
        }

        public async Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            IIsolatedStorageFile Store = Device.PlatformServices.GetUserStoreForApplication();
            using (Stream Saved = await Store.OpenFileAsync(PropertyStoreFile, FileMode.Create, FileAccess.Write).ConfigureAwait(false))
            {
                new DataContractSerializer(typeof(Dictionary<string, object>)).WriteObject(Saved, new Dictionary<string, object>(properties));
            }
        }
    }
}
