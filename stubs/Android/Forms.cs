// Stand-in for Xamarin.Forms.Platform.Android's Forms class and ExportRendererAttribute: Forms.Init installs the
// platform services (main-thread calls run in order on the device's main thread, timers fire there), the device's
// screen and the system resources, and registers the renderers the assemblies export, so Xamarin.Forms runs here.
using System;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }

    public static class Forms
    {
        /// <summary>The activity given to Init.</summary>
        public static Android.Content.Context Context { get; private set; }

        public static bool IsInitialized { get; private set; }

        public static void Init(Android.Content.Context activity, Android.OS.Bundle bundle)
        {
            Context = activity;
            if (IsInitialized)
                return;
            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new AndroidDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, AndroidSystemResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            IsInitialized = true;
        }

        private class AndroidPlatformServices : IPlatformServices
        {
            private static readonly Android.OS.Looper Main = Android.OS.Looper.MainLooper;
            private static readonly System.Collections.Generic.HashSet<Timer> Timers = new System.Collections.Generic.HashSet<Timer>();

            public bool IsInvokeRequired => !Main.IsCurrentThread;

            /// <summary>
            /// Always Light here, while Android's platform services follow the system's night mode.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public string RuntimePlatform => Device.Android;

            public void BeginInvokeOnMainThread(Action action)
            {
                Main.Post(action);
            }

            public Ticker CreateTicker()
            {
                return new AndroidTicker();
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
                return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
            }

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 12;
                    case NamedSize.Medium: return 18;
                    case NamedSize.Large: return 22;
                    default: return 14;
                }
            }

            public Color GetNamedColor(string name)
            {
                return Color.Default;
            }

            public async Task<System.IO.Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                return await new HttpClient().GetStreamAsync(uri, cancellationToken);
            }

            public IIsolatedStorageFile GetUserStoreForApplication()
            {
                return new AppStorage(System.IO.Directory.CreateDirectory(System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "files")).FullName);
            }

            public void OpenUriAction(Uri uri)
            {
                Forms.Context.StartActivity(new Android.Content.Intent("android.intent.action.VIEW").SetData(Android.Net.Uri.Parse(uri.ToString())));
            }

            /// <summary>The callback runs on the main thread at each interval until it returns false.</summary>
            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => Main.Post(() =>
                {
                    if (callback())
                        return;
                    lock (Timers)
                        Timers.Remove(timer);
                    timer.Dispose();
                }));
                lock (Timers)
                    Timers.Add(timer);
                timer.Change(interval, interval);
            }

            public void QuitApplication()
            {
            }

            /// <summary>Nothing is drawn: a label asks for room for its text, any other view for 40 x 40.</summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            {
                var text = (view as Label)?.Text;
                return new SizeRequest(text == null ? new Size(40, 40) : new Size(text.Length * 8, 20));
            }
        }

        /// <summary>Animation frames every 16 ms on the main thread.</summary>
        private class AndroidTicker : Ticker
        {
            private Timer _timer;

            protected override void EnableTimer()
            {
                // Each tick reports 16 ms, however much time has really passed. Ticks are posted
                // every 16 ms even while the main thread is busy, so they queue behind its work.
                // Android's ticker follows the display's frames and passes the time that has
                // elapsed.
                _timer = new Timer(_ => Android.OS.Looper.MainLooper.Post(() => SendSignals(16)), null, 0, 16);
            }

            protected override void DisableTimer()
            {
                _timer?.Dispose();
                _timer = null;
            }
        }

        private class AndroidDeviceInfo : DeviceInfo
        {
            private static readonly Android.Util.DisplayMetrics Metrics = Android.App.Application.Context.Resources.DisplayMetrics;

            public override Size PixelScreenSize => new Size(Metrics.WidthPixels, Metrics.HeightPixels);

            public override Size ScaledScreenSize => new Size(Metrics.WidthPixels / Metrics.Density, Metrics.HeightPixels / Metrics.Density);

            public override double ScalingFactor => Metrics.Density;
        }

        /// <summary>The app's private storage: a folder in its data folder.</summary>
        private class AppStorage : IIsolatedStorageFile
        {
            private readonly string _root;

            public AppStorage(string root)
            {
                _root = root;
            }

            private string Full(string path) => System.IO.Path.Combine(_root, path);

            public Task CreateDirectoryAsync(string path) => Task.FromResult(System.IO.Directory.CreateDirectory(Full(path)));

            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(System.IO.Directory.Exists(Full(path)));

            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(System.IO.File.Exists(Full(path)));

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(System.IO.File.GetLastWriteTimeUtc(Full(path))));

            public Task<System.IO.Stream> OpenFileAsync(string path, System.IO.FileMode mode, System.IO.FileAccess access) =>
                OpenFileAsync(path, mode, access, System.IO.FileShare.Read);

            public Task<System.IO.Stream> OpenFileAsync(string path, System.IO.FileMode mode, System.IO.FileAccess access, System.IO.FileShare share) =>
                Task.FromResult<System.IO.Stream>(new System.IO.FileStream(Full(path), mode, access, share));
        }

        private class AndroidSystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources()
            {
                // An empty dictionary here. Android's provider fills it with the system styles
                // that Device.Styles keys name, so a lookup of such a style finds nothing in this
                // stub.
                return new ResourceDictionary();
            }
        }
    }
}
