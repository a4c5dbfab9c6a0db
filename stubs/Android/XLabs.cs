// Stand-in for the Android side of XLabs.Platform (XLabs 2.0): the device (its display's scale; the network is
// reachable unless the ANDROID_NETWORK setting names another NetworkStatus) and the media picker, a device that picks
// the newest picture in the Pictures folder of external storage.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using XLabs.Platform.Services;
using XLabs.Platform.Services.Media;

namespace XLabs.Platform.Device
{
    public class AndroidDevice : IDevice
    {
        public static IDevice CurrentDevice { get; } = new AndroidDevice();

        public IDisplay Display { get; } = new Display();

        public INetwork Network { get; } = new Network();
    }

    public class Display : IDisplay
    {
        public double Scale => Android.App.Application.Context.Resources.DisplayMetrics.Density;
    }
}

namespace XLabs.Platform.Services
{
    public class Network : INetwork
    {
        public const string Setting = "ANDROID_NETWORK";

        public event Action<NetworkStatus> ReachabilityChanged;

        public NetworkStatus InternetConnectionStatus()
        {
            var setting = Environment.GetEnvironmentVariable(Setting);
            return string.IsNullOrEmpty(setting) ? NetworkStatus.ReachableViaWiFiNetwork : Enum.Parse<NetworkStatus>(setting);
        }
    }
}

namespace XLabs.Platform.Services.Media
{
    public class MediaPicker : IMediaPicker
    {
        /// <summary>The newest picture in Pictures; with none there, the user cancels.</summary>
        public Task<MediaFile> SelectPhotoAsync(CameraMediaStorageOptions options)
        {
            var pictures = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures).AbsolutePath;
            var path = new DirectoryInfo(pictures).EnumerateFiles()
                .Where(f => new[] { ".jpg", ".jpeg", ".png" }.Contains(f.Extension.ToLowerInvariant()))
                .OrderByDescending(f => f.LastWriteTimeUtc).FirstOrDefault()?.FullName;
            if (path == null)
                return Task.FromCanceled<MediaFile>(new System.Threading.CancellationToken(true));
            return Task.FromResult(new MediaFile(path, () => File.OpenRead(path)));
        }
    }
}
