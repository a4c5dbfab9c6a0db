// Stand-in for Mono.Android's Android.Hardware: the camera is a device with a back (id 0) and a front (id 1) camera
// that report their sizes; a picture taken is a blank JPEG of the picture size, handed to the callback on the main
// thread.
using System.Collections.Generic;
using System.IO;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace Android.Hardware
{
    public enum CameraFacing
    {
        Back = 0,
        Front = 1
    }

    public enum SensorDelay
    {
        Fastest,
        Game,
        Ui,
        Normal
    }

    public class Camera : Java.Lang.Object
    {
        private Parameters _parameters = new Parameters();

        /// <summary>
        /// Fixed at two, where Android reports how many cameras the device has.
        /// </summary>
        public static int NumberOfCameras => 2;

        public bool IsPreviewing { get; private set; }
        public int DisplayOrientation { get; private set; }

        public static Camera Open(int cameraId)
        {
            // Ignores the id and never fails, where Android opens that camera and throws if it
            // cannot connect to it.
            return new Camera();
        }

        /// <summary>The back sensor is mounted at 90 degrees, the front one at 270.</summary>
        public static void GetCameraInfo(int cameraId, CameraInfo cameraInfo)
        {
            cameraInfo.Orientation = cameraId == (int)CameraFacing.Front ? 270 : 90;
        }

        public Parameters GetParameters()
        {
            // Returns the one shared object, so edits to it apply even without SetParameters,
            // where Android returns a new copy on each call.
            return _parameters;
        }

        public void SetParameters(Parameters parameters)
        {
            _parameters = parameters;
        }

        public void SetPreviewDisplay(Android.Views.ISurfaceHolder holder)
        {
        }

        public void SetDisplayOrientation(int degrees)
        {
            DisplayOrientation = degrees;
        }

        public void StartPreview()
        {
            IsPreviewing = true;
        }

        public void StopPreview()
        {
            IsPreviewing = false;
        }

        public void Release()
        {
            IsPreviewing = false;
        }

        /// <summary>
        /// The shutter and raw callbacks are ignored, JpegQuality is not used and the preview keeps
        /// running, where Android calls each callback it is given and stops the preview once the
        /// picture is taken.
        /// </summary>
        public void TakePicture(IShutterCallback shutter, IPictureCallback raw, IPictureCallback jpeg)
        {
            var size = _parameters.PictureSize;
            Android.OS.Looper.MainLooper.Post(() =>
            {
                using (var image = new Image<Rgba32>(size.Width, size.Height, new Rgba32(255, 255, 255)))
                using (var stream = new MemoryStream())
                {
                    image.SaveAsJpeg(stream);
                    jpeg?.OnPictureTaken(stream.ToArray(), this);
                }
            });
        }

        public class CameraInfo : Java.Lang.Object
        {
            public int Orientation { get; set; }
        }

        public class Size : Java.Lang.Object
        {
            public Size(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; }
            public int Height { get; }
        }

        public class Parameters : Java.Lang.Object
        {
            public IList<Size> SupportedPictureSizes { get; } = new[] { new Size(1920, 1080), new Size(1280, 960), new Size(640, 480) };
            public IList<Size> SupportedPreviewSizes { get; } = new[] { new Size(1920, 1080), new Size(1440, 1080), new Size(640, 480) };
            public Size PictureSize { get; private set; } = new Size(640, 480);
            public Size PreviewSize { get; private set; } = new Size(640, 480);
            public int JpegQuality { get; set; }

            public void SetPictureSize(int width, int height)
            {
                PictureSize = new Size(width, height);
            }

            public void SetPreviewSize(int width, int height)
            {
                PreviewSize = new Size(width, height);
            }
        }

        public interface IPictureCallback : Android.Runtime.IJavaObject
        {
            void OnPictureTaken(byte[] data, Camera camera);
        }

        public interface IShutterCallback : Android.Runtime.IJavaObject
        {
        }
    }
}
