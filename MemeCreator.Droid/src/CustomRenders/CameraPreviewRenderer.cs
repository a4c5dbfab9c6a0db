/*
 * Shows a live camera preview on a SurfaceView and answers the picture, stop and swap requests
 * raised by the shared CameraPreview element. The surface callbacks control the camera's lifetime.
 * SurfaceCreated opens and configures the camera through InitCamera and starts the preview,
 * SurfaceChanged reapplies the display orientation, and SurfaceDestroyed or a stop request
 * releases the camera. The id of the open camera lives in the static CommonHelper.FrontCamera, so
 * SwapCamera flips that shared value and then reopens. A captured JPEG is turned on a worker
 * thread by the element's RotationFactor, flipped for the front camera, and handed back both as
 * bytes and as an ImageSource.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Hardware;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System.IO;
using MemeCreator.Droid.CustomRenders;
using MemeCreator.Droid.Models;
using MemeCreator.Helpers;
using MemeCreator.Models;
using MemeCreator.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Camera = Android.Hardware.Camera;
using ImageFormat = Android.Graphics.ImageFormat;
using Rect = Android.Graphics.Rect;
using Point = Android.Graphics.Point;
using Xamarin.Forms.Xaml;
using static Android.Views.View;
using System.Collections.Generic;

[assembly: ExportRenderer(typeof(CameraPreview), typeof(CameraPreviewRenderer))]
namespace MemeCreator.Droid.CustomRenders
{
    public class CameraPreviewRenderer : ViewRenderer<CameraPreview, SurfaceView>, ISurfaceHolderCallback
    {
        /// <summary>
        /// Null whenever no camera is open; every release path sets it back to null, and each user
        /// checks it first.
        /// </summary>
        Camera _camera;
        /// <summary>
        /// Saved in SurfaceCreated so SwapCamera can attach the newly opened camera to the same
        /// surface.
        /// </summary>
        ISurfaceHolder _holder;
        CameraPreview preview;
        /// <summary>
        /// Sensor mount angle from CameraInfo (0, 90, 180 or 270 degrees); RotateCamera picks its
        /// mapping table from it.
        /// </summary>
        int cameraOrientation;
        /// <summary>
        /// A Height/Width threshold copied once from the element; InitCamera prefers picture sizes
        /// whose ratio exceeds it.
        /// </summary>
        double minimumRatio;

        protected override void OnElementChanged(ElementChangedEventArgs<CameraPreview> e)
        {
            base.OnElementChanged(e);

            // Event wiring happens only on first attach. The camera itself is not opened here but
            // waits for the surface to exist.
            if (e.OldElement == null)
            {
                minimumRatio = e.NewElement.minimumRatio;
                preview = e.NewElement;
                preview.PictureRequired += preview_PictureRequired;
                preview.StopRequired += PreviewOnStopRequired;
                preview.SwapRequired += PreviewOnSwapRequired;
                preview.NumberOfCameras = Camera.NumberOfCameras;
                var surfaceView = new SurfaceView(Context);

                surfaceView.Holder.AddCallback(this);

                SetNativeControl(surfaceView);
                // Every new renderer resets the shared id, so a fresh preview starts on the camera
                // whose id equals the Front facing value, or the Back one when only one camera exists.
                CommonHelper.FrontCamera = Camera.NumberOfCameras > 1 ? (int)CameraFacing.Front : (int)CameraFacing.Back;
            }
        }

        private void PreviewOnSwapRequired(object sender, EventArgs eventArgs)
        {
            SwapCamera();
        }

        private void PreviewOnStopRequired(object sender, EventArgs eventArgs)
        {
            // After nulling, the picture, swap and surface callbacks treat the camera as closed.
            if (_camera != null)
            {
                _camera.StopPreview();
                _camera.Release();
                _camera.Dispose();
                _camera = null;
            }
        }


        private void preview_PictureRequired(object sender, EventArgs e)
        {
            var preview = sender as CameraPreview;

            if (_camera != null && preview != null)
            {
                // Only the JPEG callback is supplied; the shutter and raw callbacks are null.
                _camera.TakePicture(null, null, new DelegatePictureCallback()
                {
                    PictureTaken = async (bytes, camera) =>
                    {
                        try
                        {
                            // Decoding, rotating and re-encoding run through Task.Run, off the
                            // camera callback thread.
                            var b = await RotateResult(bytes, preview.RotationFactor);
                            // The factory opens a fresh stream over the bytes each time it is called.
                            preview.OnPictureTaken(new AndroidImage
                            {
                                ImageSource = ImageSource.FromStream(() => new MemoryStream(b)),
                                ImageBytes = b
                            });
                        }
                        catch
                        {
                            // The exception is not passed on, since no caller awaits this callback.
                        }
                    }
                });
            }
        }

        public void SurfaceChanged(ISurfaceHolder holder, Android.Graphics.Format format, int width, int height)
        {
            // Stops the preview, applies the orientation for the current screen rotation,
            // reattaches the holder and restarts; exceptions from StartPreview are caught and
            // ignored.
            if (_camera != null)
            {
                _camera.StopPreview();
                RotateCamera();
                _camera.SetPreviewDisplay(holder);
                try
                {
                    _camera.StartPreview();
                }
                catch (Exception e)
                {
                    //ignored
                }
            }
        }

        /// <summary>
        /// Opens the camera with the shared id, picks a picture size and a preview size, and
        /// reports the picture ratio. Example with minimumRatio 0.7: 1920x1080 (0.5625) is
        /// rejected, while 1280x960 and 640x480 (both 0.75) pass. Of the sizes with both sides
        /// under 1300, the tallest wins, giving 1280x960.
        /// </summary>
        void InitCamera()
        {
            var maxWidth = 1300;
            _camera = Camera.Open(CommonHelper.FrontCamera);
            var parameters = _camera.GetParameters();
            Camera.CameraInfo cameraInfo = new Camera.CameraInfo();
            Camera.GetCameraInfo(CommonHelper.FrontCamera, cameraInfo);
            cameraOrientation = cameraInfo.Orientation;

            // The ratio here is Height/Width, so a landscape size gives a value below 1.
            var filteredSizes = parameters.SupportedPictureSizes.Where(x => ((float)x.Height / (float)x.Width) > (float)minimumRatio).ToList();
            Camera.Size bestSize;
            if (!filteredSizes.Any())
            {
                // If no size passes the ratio test, the tallest size under the 1300 cap is used;
                // if even that finds nothing, the tallest size overall is used.
                bestSize = parameters.SupportedPictureSizes.Where(a => a.Width < maxWidth && a.Height < maxWidth).OrderByDescending(x => x.Height).FirstOrDefault();
                if (bestSize == null)
                {
                    bestSize = parameters.SupportedPictureSizes.OrderByDescending(x => x.Height).First();
                }
            }
            else
            {
                bestSize = filteredSizes.Where(a => a.Width < maxWidth && a.Height < maxWidth).OrderByDescending(x => x.Height).FirstOrDefault();
                if (bestSize == null)
                {
                    bestSize = filteredSizes.OrderByDescending(x => x.Height).First();
                }
            }

            // The preview is matched to the picture's Width/Height, for example 1280/960 = 1.333.
            var optimalPreviewSize = GetOptimalPreviewSize(parameters.SupportedPreviewSizes, ((double)bestSize.Width) / (double)bestSize.Height);

            parameters.SetPictureSize(bestSize.Width, bestSize.Height);
            if (optimalPreviewSize != null)
            {
                parameters.SetPreviewSize(optimalPreviewSize.Width, optimalPreviewSize.Height);
            }
            // The element gets Height/Width, the inverse of the ratio above, for example 960/1280
            // = 0.75.
            preview.OnRatioChanged(((float)bestSize.Height / (float)bestSize.Width));
            parameters.JpegQuality = 100;
            try
            {
                // The preview is stopped before the parameters are applied; if SetParameters
                // throws, the camera keeps its previous settings.
                _camera.StopPreview();
                _camera.SetParameters(parameters);
            }
            catch (Exception e)
            {
                //ignored
            }
            RotateCamera();
        }

        /// <summary>
        /// Returns the tallest preview size whose Width/Height lies within 0.1 of neededRatio. For
        /// a needed ratio of 1.333, 1920x1080 (1.778) is skipped and 1440x1080 (1.333) is returned.
        /// It returns null if nothing fits, and InitCamera then leaves the preview size unchanged.
        /// </summary>
        Camera.Size GetOptimalPreviewSize(IList<Camera.Size> sizes, double neededRatio)
        {
            Camera.Size result = null;
            var delta = 0.1;

            sizes = sizes.OrderByDescending(x => x.Height).ToList();

            foreach (var size in sizes)
            {
                var ratio = (double)size.Width / (double)size.Height;

                if (ratio <= neededRatio + delta && ratio >= neededRatio - delta)
                {
                    return size;
                }
            }
            return result;
        }

        public void SurfaceCreated(ISurfaceHolder holder)
        {
            try
            {
                _holder = holder;
                InitCamera();

            }
            catch (Exception e)
            {
                // Any failure in InitCamera releases a partly opened camera and leaves _camera
                // null, so the preview below is not started.
                _camera?.StopPreview();
                _camera?.Release();
                _camera?.Dispose();
                _camera = null;
            }
            if (_camera != null)
            {
                _camera.SetPreviewDisplay(holder);
                _holder = holder;
                try
                {
                    _camera.StartPreview();
                }
                catch (Exception e)
                {
                    //ignored
                }
            }
        }

        /// <summary>
        /// Sets the preview's display orientation from the screen rotation. For a sensor at 90 or
        /// 270 the screen rotations 0/90/180/270 map to 90/0/270/180; for a sensor at 0 they map to
        /// 180/270/0/90. A sensor at 180 matches neither branch, so its orientation is left
        /// unchanged.
        /// </summary>
        void RotateCamera()
        {
            var rotation = Android.App.Application.Context.GetSystemService(Context.WindowService).JavaCast<IWindowManager>().DefaultDisplay.Rotation;

            if (cameraOrientation == 90 || cameraOrientation == 270)
            {
                switch (rotation)
                {
                    case SurfaceOrientation.Rotation0:
                        _camera.SetDisplayOrientation(90);
                        break;
                    case SurfaceOrientation.Rotation90:
                        _camera.SetDisplayOrientation(0);
                        break;
                    case SurfaceOrientation.Rotation180:
                        _camera.SetDisplayOrientation(270);
                        break;
                    case SurfaceOrientation.Rotation270:
                        _camera.SetDisplayOrientation(180);
                        break;
                }
            }
            else if (cameraOrientation == 0)
            {
                switch (rotation)
                {
                    case SurfaceOrientation.Rotation0:
                        _camera.SetDisplayOrientation(180);
                        break;
                    case SurfaceOrientation.Rotation90:
                        _camera.SetDisplayOrientation(270);
                        break;
                    case SurfaceOrientation.Rotation180:
                        _camera.SetDisplayOrientation(0);
                        break;
                    case SurfaceOrientation.Rotation270:
                        _camera.SetDisplayOrientation(90);
                        break;
                }
            }
        }

        byte[] RotateResult(byte[] data)
        {
            var rotation = Android.App.Application.Context.GetSystemService(Context.WindowService).JavaCast<IWindowManager>().DefaultDisplay.Rotation;
            float rotate = 0;

            switch (rotation)
            {
                case SurfaceOrientation.Rotation0:
                    rotate = 90;
                    break;
                case SurfaceOrientation.Rotation90:
                    rotate = 0;
                    return data;
                case SurfaceOrientation.Rotation180:
                    rotate = 270;
                    break;
                case SurfaceOrientation.Rotation270:
                    rotate = 180;
                    break;
            }
            Bitmap bitmap = BitmapFactory.DecodeByteArray(data, 0, data.Length);

            var rotateMatrix = new Matrix();
            rotateMatrix.PostRotate(rotate);

            bitmap = Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, rotateMatrix, true);
            MemoryStream stream = new MemoryStream();
            bitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);

            return stream.ToArray();
        }

        /// <summary>
        /// Turns the JPEG by the element's RotationFactor. On the back camera, factors 0/1/2/3 give
        /// 90/180/270 degrees and the original bytes. On the front camera, factors 0/2/3 flip the
        /// image and give 270/90/180 degrees, while factor 1 returns the original bytes without a
        /// flip. Any other factor leaves rotate at 0, but the image is still decoded and
        /// re-encoded, and it is flipped on the front camera.
        /// </summary>
        async Task<byte[]> RotateResult(byte[] data, int factor)
        {
            var result = await Task.Run(() =>
            {
                float rotate = 0;

                var rotateMatrix = new Matrix();
                if (CommonHelper.FrontCamera == (int)CameraFacing.Back)
                {
                    switch (factor)
                    {
                        case 0:
                            rotate = 90;
                            break;
                        case 1:
                            rotate = 180;
                            break;
                        case 2:
                            rotate = 270;
                            break;
                        case 3:
                            rotate = 0;
                            return data;
                    }
                }
                else
                {
                    // PreScale puts the vertical flip before the PostRotate added later, so the
                    // flip acts on the unrotated image.
                    rotateMatrix.PreScale(1, -1);
                    switch (factor)
                    {
                        case 0:
                            rotate = 270;
                            break;
                        case 1:
                            rotate = 0;
                            return data;
                        case 2:
                            rotate = 90;
                            break;
                        case 3:
                            rotate = 180;
                            break;
                    }
                }
                Bitmap bitmap = BitmapFactory.DecodeByteArray(data, 0, data.Length);

                rotateMatrix.PostRotate(rotate);

                // The bitmap is rebuilt through the matrix with filtering on and then re-encoded
                // as JPEG at quality 100.
                var source = bitmap;
                bitmap = Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, rotateMatrix, true);
                if (!bitmap.Equals(source))
                {
                    source.Recycle();
                }
                MemoryStream stream = new MemoryStream();
                bitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
                bitmap.Recycle();

                return stream.ToArray();
            });
            return result;
        }

        public void SurfaceDestroyed(ISurfaceHolder holder)
        {
            if (_camera != null)
            {
                _camera.StopPreview();
                _camera.Release();
                _camera.Dispose();
                _camera = null;
            }
        }

        public void SwapCamera()
        {
            // The old camera is stopped and released, but not disposed or nulled before InitCamera
            // replaces it.
            _camera?.StopPreview();
            _camera?.Release();
            // Flips the shared id between the Back and Front facing values; InitCamera then opens
            // the camera with the new id.
            if (CommonHelper.FrontCamera == (int)CameraFacing.Back)
            {
                CommonHelper.FrontCamera = (int)CameraFacing.Front;
            }
            else
            {
                CommonHelper.FrontCamera = (int)CameraFacing.Back;
            }
            try
            {
                InitCamera();
            }
            catch
            {
                // If opening fails, the preview stays off until the next surface or swap event.
                _camera?.Release();
                _camera = null;
                return;
            }
            if (_camera != null)
            {
                // Reuses the holder saved in SurfaceCreated; unlike the surface callbacks,
                // StartPreview here is not wrapped in a try block.
                _camera.SetPreviewDisplay(_holder);
                _camera.StartPreview();
            }
        }
    }
}
