/*
 * The live camera view on the camera page. The page asks it to take a picture, stop or swap the
 * camera; the platform renderer does the work and reports back the number of cameras, the
 * picture's ratio and the picture taken.
 */
using System;
using MemeCreator.Models;
using Xamarin.Forms;

namespace MemeCreator.Views
{
    public class PictureTakenEventArgs : EventArgs
    {
        public PictureTakenEventArgs(IImage image)
        {
            Image = image;
        }

        public IImage Image { get; }
    }

    public class CameraPreview : View
    {
        /// <summary>
        /// The smallest height to width ratio of the picture size the renderer may choose.
        /// </summary>
        public double minimumRatio;

        private int _numberOfCameras;

        public CameraPreview(double minimumRatio)
        {
            this.minimumRatio = minimumRatio;
        }

        public event EventHandler<int> NumberOfCamerasChanged;
        public event EventHandler<PictureTakenEventArgs> PictureTaken;
        public event EventHandler<float> RatioChanged;
        public event EventHandler PictureRequired;
        public event EventHandler StopRequired;
        public event EventHandler SwapRequired;

        /// <summary>
        /// The device's turn in quarter turns (0 to 3), by which the renderer turns the picture.
        /// </summary>
        public int RotationFactor { get; set; }

        public int NumberOfCameras
        {
            get { return _numberOfCameras; }
            set
            {
                _numberOfCameras = value;
                NumberOfCamerasChanged?.Invoke(this, value);
            }
        }

        public void TakePicture()
        {
            PictureRequired?.Invoke(this, EventArgs.Empty);
        }

        public void CallStop()
        {
            StopRequired?.Invoke(this, EventArgs.Empty);
        }

        public void Swap()
        {
            SwapRequired?.Invoke(this, EventArgs.Empty);
        }

        public void OnPictureTaken(IImage image)
        {
            PictureTaken?.Invoke(this, new PictureTakenEventArgs(image));
        }

        public void OnRatioChanged(float ratio)
        {
            RatioChanged?.Invoke(this, ratio);
        }
    }
}
