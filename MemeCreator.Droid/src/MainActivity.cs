/*
 * Starts the Android app. It initializes Xamarin.Forms and the cached-image renderer, stores
 * itself in Holder.Main for services that need an activity, routes device orientation changes into
 * the shared App, registers every platform service, and then loads App. Each service goes into
 * both DependencyService and an XLabs SimpleContainer. The container's resolver is installed
 * before LoadApplication, so App and its view models can use either lookup while they are being
 * built.
 */
using Android.App;
using Android.OS;
using FFImageLoading.Forms.Platform;
using MemeCreator.Droid.Helpers;
using MemeCreator.Droid.Services;
using MemeCreator.Models;
using MemeCreator.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using XLabs.Ioc;
using XLabs.Platform.Device;
using XLabs.Platform.Services.Media;

namespace MemeCreator.Droid
{
    /// <summary>The start: sets up Forms and the platform services, follows the device's turns and loads the app.</summary>
    [Activity(MainLauncher = true)]
    public class MainActivity : FormsAppCompatActivity
    {
        public MyOrientationListener orientationListener;
        private readonly SimpleContainer _container = new SimpleContainer();
        private App _app;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            Forms.Init(this, bundle);
            CachedImageRenderer.Init(true);
            Holder.Main = this;

            orientationListener = new MyOrientationListener(this);
            // _app stays null until LoadApplication runs below, so the null-conditional drops any
            // orientation change reported before the App exists.
            orientationListener.OrientationChanged += (sender, orientation) => _app?.InvokeOrientationChanges(orientation);
            if (orientationListener.CanDetectOrientation())
            {
                orientationListener.Enable();
            }

            Register<ISQLite>(new SQLiteAndroid());
            Register<IToastService>(new ToastService());
            Register<ISavePicture>(new SavePictureService());
            Register<ITransformImage>(new TransformImageService());
            Register<IMergeImages>(new MergeImagesService());
            Register<ICommonService>(new CommonService());
            Register<ISocialNetworkService>(new SocialNetworkService());
            Register<IAnalyticsService>(new AnalyticsService());
            Register<ILocalize>(new Localize());
            Register<IMediaPicker>(new MediaPicker());
            Register<IDevice>(AndroidDevice.CurrentDevice);
            // This must come before LoadApplication, because the App's view models call
            // Resolver.Resolve, for example for IMediaPicker and IDevice, while they are
            // constructed.
            Resolver.SetResolver(_container.GetResolver());

            LoadApplication(_app = new App());
        }

        /// <summary>The same instance serves DependencyService and the XLabs resolver.</summary>
        private void Register<T>(T service) where T : class
        {
            DependencyService.RegisterSingleton(service);
            _container.Register(service);
        }
    }
}
