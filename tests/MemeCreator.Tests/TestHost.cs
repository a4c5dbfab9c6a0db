// Test-only host: the least of a platform that Xamarin.Forms needs to run headless, and recording fakes of the
// platform services the view models resolve.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using MemeCreator.Models;
using Account = RALLENIX.DTO.Mongo.Account;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using XLabs.Ioc;
using XLabs.Platform.Device;
using XLabs.Platform.Services;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace MemeCreator.Tests
{
    /// <summary>
    /// One object plays every platform service, so a test reads its records from a single place.
    /// The assembly attribute turns off parallel tests because Start replaces process-wide statics.
    /// </summary>
    public class TestHost : IPlatformServices, IAnalyticsService, ISocialNetworkService, ITransformImage, IDevice, IDisplay, INetwork
    {
        /// <summary>
        /// Entries are "EventType Label" for events and "screen name" for screens.
        /// </summary>
        public readonly List<string> Tracked = new List<string>();

        /// <summary>The size of the photo that ResizeAsyncOnRect(Stream…) fits into its rectangle.</summary>
        public Size Photo = new Size(360, 480);

        /// <summary>Installs a new host in Xamarin.Forms, DependencyService and the XLabs resolver.</summary>
        public static TestHost Start()
        {
            var host = new TestHost();
            // Every Start replaces the Forms platform, the DependencyService singletons and the
            // XLabs resolver, so the host started last serves all later lookups.
            Device.PlatformServices = host;
            DependencyService.RegisterSingleton<IAnalyticsService>(host);
            DependencyService.RegisterSingleton<ISocialNetworkService>(host);
            Resolver.SetResolver(new SimpleContainer().Register<ITransformImage>(host).Register<IDevice>(host).GetResolver());
            return host;
        }

        public void TrackEvent(AnalyticsEventModel eventModel) => Tracked.Add(eventModel.EventType + " " + eventModel.Label);
        public void TrackScreen(string screenName) => Tracked.Add("screen " + screenName);

        public event EventHandler<Account> AccountCreated;
        /// <summary>
        /// Both sign-ins raise AccountCreated at once with a null account.
        /// </summary>
        public void AuthTw() => AccountCreated?.Invoke(this, null);
        public void AuthVK() => AccountCreated?.Invoke(this, null);

        public Task<TransformedImage> ResizeAsyncOnRect(Stream source, int rectWidth, int rectHeight, float rotate)
        {
            // Fits Photo into the rectangle while keeping its shape: a 360 × 480 rectangle with a
            // 480 × 360 photo gives min(0.75, 1.33) = 0.75 and a 360 × 270 result.
            var fit = Math.Min(rectWidth / Photo.Width, rectHeight / Photo.Height);
            return Task.FromResult(new TransformedImage(new byte[1], (int)(Photo.Width * fit), (int)(Photo.Height * fit)));
        }

        public Task<TransformedImage> ResizeAsyncOnRect(ImageSource imageSource, int rectWidth, int rectHeight, float rotate = 0)
            => Task.FromResult(new TransformedImage(new byte[1], rectWidth, rectHeight));
        public Task<TransformedImage> ResizeAsync(ImageSource imageSource, int width, int height) => throw new NotSupportedException();
        public TransformedImage Resize(byte[] source, int width, int height) => throw new NotSupportedException();

        public IDisplay Display => this;
        public INetwork Network => this;
        public double Scale => 1;
        /// <summary>
        /// Always reports Wi-Fi, so these tests never take an offline path.
        /// </summary>
        public NetworkStatus InternetConnectionStatus() => NetworkStatus.ReachableViaWiFiNetwork;
        public event Action<NetworkStatus> ReachabilityChanged;

        public bool IsInvokeRequired => false;
        public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;
        public string RuntimePlatform => Device.Android;
        /// <summary>
        /// Runs the action at once on the calling thread, so work posted to the main thread has
        /// finished by the time the call returns.
        /// </summary>
        public void BeginInvokeOnMainThread(Action action) => action();
        /// <summary>
        /// Tickers throw and StartTimer drops its callback, so timer-driven code never runs under
        /// this host.
        /// </summary>
        public Ticker CreateTicker() => throw new NotSupportedException();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        /// <summary>
        /// Both hashes return their input unchanged.
        /// </summary>
        public string GetHash(string input) => input;
        public string GetMD5Hash(string input) => input;
        public Color GetNamedColor(string name) => Color.Default;
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        public void OpenUriAction(Uri uri) { }
        public void QuitApplication() { }
        public void StartTimer(TimeSpan interval, Func<bool> callback) { }
    }
}
