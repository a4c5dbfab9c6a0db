/*
 * Sets up a camera-style merge screen where a sticker overlay is placed over a background that
 * fills the container. LoadBackgroundImage is the entry point: it creates the background model and
 * then resizes and loads the sticker through the resolved image transformer. It positions the
 * sticker, and it raises IsBusy around the whole sequence.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using MemeCreator.Helpers;
using MemeCreator.Models;
using XLabs.Ioc;
using Xamarin.Forms;
using ImageViewModel = MemeCreator.ViewModels.ImageViewModel;

namespace MemeCreator.ViewModels
{
    public class MergeCameraViewModel : BaseMergeViewModel
    {
        private ImageSource _overlayImageSource;
        private ITransformImage _imageTransformer;

        /// <summary>
        /// The sticker source is only stored here and is not read until InitOverlayImage runs, so
        /// the constructor does no image work. The scale and angle limits come from the sticker
        /// constants.
        /// </summary>
        public MergeCameraViewModel(ImageSource overlayImageSource)
        {
            _analyticsService = DependencyService.Get<IAnalyticsService>();
            _analyticsService.TrackScreen("Camera");
            _imageTransformer = Resolver.Resolve<ITransformImage>();

            MinScale = MergeImageConstants.MergeStickerMinScale;
            MaxScale = MergeImageConstants.MergeStickerMaxScale;
            MinAngle = MergeImageConstants.MergeStickerMinAngle;
            MaxAngle = MergeImageConstants.MergeStickerMaxAngle;

            _overlayImageSource = overlayImageSource;
            IsBorderVisible = false;
        }

        private bool isSwapCameraVisible;

        public bool IsSwapCameraVisible
        {
            get
            {
                return isSwapCameraVisible;
            }
            set
            {
                // Returning early on an equal value stops duplicate change notifications reaching
                // bindings.
                if( isSwapCameraVisible == value)
                {
                    return;
                }
                isSwapCameraVisible = value;
                OnPropertyChanged("IsSwapCameraVisible");
            }
        }

        public async Task<bool> LoadBackgroundImage(float containerWidth, float containerHeight, float scale)
        {
            bool result = false;

            IsBusy = true;

            float rotate = 0;

            // This call sits outside the try, so an exception here escapes instead of returning
            // false, and IsBusy stays true. The scale passed in is capped at 2.
            await InitBackgroundImage(containerWidth, containerHeight, Math.Min(2, scale), rotate);

            try
            {
                await InitOverlayImage((float)MergeImageConstants.MergeStickerDisplaySize.Width, (float)MergeImageConstants.MergeStickerDisplaySize.Height, MergeImageConstants.MergeStickerRealScale);

                // Centres the sticker horizontally and puts its centre one third of the way down
                // the container. For example, a 300 by 600 container with a 100 by 100 sticker
                // gives (100, 150).
                MoveOverlayImage(
                    (containerWidth - OverlayImageVM.DisplayWidth) / 2,
                    containerHeight / 3 - OverlayImageVM.DisplayHeight / 2);

                result = true;
            }
            catch
            {
                result = false;
            }

            IsBusy = false;

            return result;
        }

        public float GetOverlayImageRealAngle()
        {
            if (OverlayImageVM != null)
            {
                return OverlayImageVM.Angle;
            }

            return 0;
        }

        internal async Task InitOverlayImage(float containerWidth, float containerHeight, float scale)
        {
            IsBusy = true;

            OverlayImageVM = new ImageViewModel(containerWidth, containerHeight);

            // The sticker is resized to scale times its display size, so it keeps more pixels than
            // are shown. The display size is then set back to the resized pixels divided by scale.
            // For example, 100 by 100 at scale 3 asks for 300 by 300 and displays at 100 by 100.
            var resizedSticker = await _imageTransformer.ResizeAsyncOnRect(_overlayImageSource, (int)(containerWidth * scale), (int)(containerHeight * scale), 0);
            OverlayImageVM.LoadImageSource(ImageSource.FromStream(()=> new MemoryStream(resizedSticker.Source)), resizedSticker.Width, resizedSticker.Height, resizedSticker.Width / scale, resizedSticker.Height / scale);

            IsBusy = false;
        }

        public async Task InitBackgroundImage(float containerWidth, float containerHeight, float scale, float rotate = 0)
        {
            // Replaces any earlier background model and places it at the container origin.
            BackgroundImageVM = new ImageViewModel(containerWidth, containerHeight);
            BackgroundImageVM.X = 0;
            BackgroundImageVM.Y = 0;
        }
    }
}
