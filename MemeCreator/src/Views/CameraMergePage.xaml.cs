/*
 * Live camera screen that shows a preview with an overlay image on top and, on shutter, hands the
 * captured bytes, overlay state and rotation to a MergeImagePage. On appearing it subscribes to
 * app orientation changes, builds the preview through InitCamera and loads a background sized to
 * it; if loading fails, the page pops itself when it is on top. A shutter tap sets
 * CommonHelper.ClickPrevent, shared with the gallery button to block repeat taps, and
 * ShatterTappedContinue, which PictureTaken and a 15 second timeout race to claim. Errors and the
 * timeout go through ReShowCameraView, which rebuilds the preview and clears the busy flags.
 */
using System;
using System.Threading.Tasks;
using MemeCreator.Helpers;
using MemeCreator.Models;
using MemeCreator.Resources;
using MemeCreator.ViewModels;
using XLabs.Ioc;
using XLabs.Platform.Device;
using Xamarin.Forms;

namespace MemeCreator.Views
{
    public partial class CameraMergePage : BaseMergePage
    {
        private IDevice _device;
        private CameraPreview _preview;
        private ImageSource _overlayImageSource;
        private ActivityIndicator indicator;
        /// <summary>
        /// Preview rotation captured at shutter time and passed to MergeImagePage, so later
        /// orientation events don't change it.
        /// </summary>
        private int _rotationFactor;
        /// <summary>
        /// Orientation updates apply only while true: it is set after the background loads and
        /// cleared at shutter.
        /// </summary>
        private bool _canRotate;
        /// <summary>
        /// True while a capture may still be accepted; whichever of PictureTaken or the timeout
        /// clears it first proceeds.
        /// </summary>
        private bool ShatterTappedContinue;


        public CameraMergePage(ImageSource overlayImageSource)
        {
            ShatterTappedContinue = true;
            InitializeComponent();
            // Releases the shared tap guard that an earlier page may have left set.
            CommonHelper.ClickPrevent = false;

            _device = Resolver.Resolve<IDevice>();

            // Created as the base type and cast; handlers cast _viewModel back to
            // MergeCameraViewModel for camera-only members.
            BaseMergeViewModel vm = new MergeCameraViewModel(overlayImageSource);
            _viewModel = (MergeCameraViewModel)vm;

            BindingContext = vm;
            _viewModel.IsBorderVisible = false;
            _viewModel.BorderChanged += ViewModelOnBorderChanged;

            _overlayImageSource = overlayImageSource;
            SizeChanged += MergeImagePage_SizeChanged;

            StackLayoutWrapper.RotationChanged += StackLayoutWrapperOnRotationChanged;
            StackLayoutWrapper.ScaleChanged += StackLayoutWrapperOnScaleChanged;

            // Built once, added over the grid at shutter, and removed after a capture or an error.
            indicator = new ActivityIndicator()
            {
                IsEnabled = true,
                IsRunning = true,
                IsVisible = true,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
        }

        private void ViewModelOnBorderChanged(object sender, bool b)
        {
            // With the border off, all three frames get a zero-alpha colour, so their outlines
            // vanish.
            CustomFrame1.SetOutLineColor(b ? Color.FromHex("009688") : Color.FromHex("00FFFFFF"));
            CustomFrame2.SetOutLineColor(b ? Color.FromHex("FFF") : Color.FromHex("00FFFFFF"));
            CustomFrame3.SetOutLineColor(b ? Color.FromHex("009688") : Color.FromHex("00FFFFFF"));
        }

        private void AppOnOrientationChanged(object sender, int i)
        {
            SetButtonsOrientation(i);
        }

        /// <summary>
        /// Buttons and the overlay turn by -90 degrees per unit of the factor, so 1 gives -90 and 3
        /// gives -270. A factor of 2 still reaches the preview but leaves them unchanged.
        /// </summary>
        private void SetButtonsOrientation(int orientationFactor)
        {
            if (!_canRotate)
            {
                return;
            }
            _preview.RotationFactor = orientationFactor;
            if (orientationFactor == 2)
            {
                return;
            }
            BackButton.Rotation = 90 * (-orientationFactor);
            ChangeCameraButton.Rotation = 90 * (-orientationFactor);
            GotoGalleryButton.Rotation = 90 * (-orientationFactor);
            ShootButton.Rotation = 90 * (-orientationFactor);
            _viewModel.OverlayImageVM.Angle = 90 * (-orientationFactor);
            _viewModel.MoveMarker();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Subscribed here and removed on disappearing, so the static App event doesn't keep
            // reaching this page while it is hidden.
            App.OrientationChanged += AppOnOrientationChanged;
            await ShowCameraView();
        }

        protected override void OnDisappearing()
        {
            App.OrientationChanged -= AppOnOrientationChanged;
            base.OnDisappearing();
        }

        private async Task ReShowCameraView()
        {
            try
            {
                // Teardown errors are ignored so that the rebuild below always runs.
                _preview?.CallStop();
                GridCameraPreview.Children.Remove(_preview);
                MainGrid.Children.Remove(indicator);
            }
            catch (Exception)
            {
                //ignore
                
            }

            // Afterwards, the busy, loading and tap-guard flags left set by the shutter path are
            // reset.
            await ShowCameraView();
            IsBusy = false;
            ViewModelHolder.MainVm.IsLoading = false;
            CommonHelper.ClickPrevent = false;
        }

        private async Task ShowCameraView()
        {
            InitCamera();
            // InitCamera assigns _preview before any await, so it is null here only when
            // construction threw.
            if (_preview == null)
            {
                return;
            }
            bool imgLoaded =
               await ((MergeCameraViewModel)_viewModel).LoadBackgroundImage((float)_preview.Width, (float)_preview.Height,
                   (float)_device.Display.Scale);
            if (!imgLoaded)
            {
                try
                {
                    Page lastPage = null;
                    // Pops only when this page is on top of the main stack, so a failed load never
                    // removes a page pushed above it.
                    if (Application.Current.MainPage.Navigation.NavigationStack.Count > 0)
                    {
                        int index = Application.Current.MainPage.Navigation.NavigationStack.Count - 1;
                        lastPage = Application.Current.MainPage.Navigation.NavigationStack[index];
                    }
                    if (lastPage == this)
                    {
                        Navigation.PopAsync();
                    }
                }
                catch (Exception ex)
                {
//ignore
                }

                return;
            }
            _canRotate = true;
            SetButtonsOrientation(Resolver.Resolve<ICommonService>().GetDeviceOrientation());
        }


        public async void InitCamera()
        {
            try
            {
                // The initial height is width / 0.75, so a width of 300 gives 400; RatioChanged
                // later replaces 0.75 with the reported ratio.
                var ratio = GridCameraPreview.Width/GridCameraPreview.Height;
                _preview = new CameraPreview(ratio);
                _preview.NumberOfCamerasChanged +=
                    (sender, i) => { ((MergeCameraViewModel)_viewModel).IsSwapCameraVisible = i > 1; };
                _preview.PictureTaken += preview_PictureTaken;
                _preview.RatioChanged += preview_RatioChanged;
                _preview.HeightRequest = GridCameraPreview.Width/0.75;
                GridCameraPreview.Children.Add(_preview);
            }
            catch (Exception ex)
            {
                //no access camera
                _preview = null;
                // A failed construction leaves _preview null, which ShowCameraView treats as no
                // camera.
                await Navigation.PopToRootAsync();
            }
        }

        private void preview_RatioChanged(object sender, float e)
        {
            // For example, a ratio of 0.5625 with a width of 360 gives a height of 640.
            _preview.HeightRequest = GridCameraPreview.Width/e;
            //Forcing resize to correct height
            GridCameraPreview.ForceLayout();
        }

        private async void preview_PictureTaken(object sender, PictureTakenEventArgs e)
        {
            // Once the timeout has fired, a late picture is dropped and only the tap guard is
            // released.
            if (!ShatterTappedContinue)
            {
                CommonHelper.ClickPrevent = false;
                return;
            }
            ShatterTappedContinue = false;
            byte[] imageByteArray = e.Image.ImageBytes;

            ViewModelHolder.MainVm.IsLoading = true;
            _viewModel.IsBusy = true;
            try
            {
                // Read before the push so the next page can match the preview's framing.
                float bgHeight = _viewModel.BackgroundImageVM.DisplayHeight;
                float bgWidth = _viewModel.BackgroundImageVM.DisplayWidth;
                await Navigation.PushAsync(new MergeImagePage(_overlayImageSource,
                    _viewModel.OverlayImageVM, imageByteArray, _rotationFactor, bgHeight, bgWidth));
                // The preview is stopped and removed only after the push succeeds; on failure, the
                // catch rebuilds it instead.
                _preview?.CallStop();
                GridCameraPreview.Children.Remove(_preview);
                MainGrid.Children.Remove(indicator);
            }
            catch (Exception ex)
            {
                Resolver.Resolve<IToastService>().ShowToast(AppResources.Error);
                ViewModelHolder.MainVm.IsLoading = false;
                CommonHelper.ClickPrevent = false;
                await ReShowCameraView();
            }
            finally
            {
                _viewModel.IsBusy = false;
            }
        }

        private async void MergeImagePage_SizeChanged(object sender, EventArgs e)
        {
            if (_viewModel.BackgroundImageVM != null)
            {
                // Reloads the background for the new preview size.
                await ((MergeCameraViewModel)_viewModel).LoadBackgroundImage((float)_preview.Width, (float)_preview.Height,
                    (float)_device.Display.Scale);
            }

            if (_viewModel.OverlayImageVM != null)
            {
                // Recentres the overlay: a 400-wide preview with a 100-wide overlay gives an X of
                // 150.
                _viewModel.MoveOverlayImage((((float)_preview.Width) - _viewModel.OverlayImageVM.DisplayWidth) / 2,
                    (((float)_preview.Height) - _viewModel.OverlayImageVM.DisplayHeight) / 2);
            }
        }

        private void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        private async void OnShutterTapped(object sender, EventArgs e)
        {
            if (CommonHelper.ClickPrevent)
                return;

            CommonHelper.ClickPrevent = true;

            try
            {
                _canRotate = false;
                // Freezes rotation for this shot before the picture is requested.
                _rotationFactor = _preview.RotationFactor;
                ShatterTappedContinue = true;
                _preview.TakePicture();
                // Spans four rows from cell 0,0 to cover the screen while capturing.
                MainGrid.Children.Add(indicator, 0, 0);
                Grid.SetRowSpan(indicator, 4);

                // If no picture has claimed the flag after 15 seconds, the timeout claims it,
                // shows an error and rebuilds the camera.
                await Task.Delay(15000);
                if (ShatterTappedContinue)
                {
                    ShatterTappedContinue = false;
                    Resolver.Resolve<IToastService>().ShowToast(AppResources.Error);
                    await ReShowCameraView();
                }

            }
            catch (Exception ex)
            {
                // On a failure here, the indicator is removed and the guard released so the user
                // can try again.
                MainGrid.Children.Remove(indicator);
                CommonHelper.ClickPrevent = false;
            }
        }

        private void SwapCamera(object sender, EventArgs e)
        {
            _preview?.Swap();
        }

        private async void GoToGallery(object sender, EventArgs e)
        {
            if (CommonHelper.ClickPrevent)
                return;

            CommonHelper.ClickPrevent = true;
            _viewModel.OpenGalleryAnalitics();
            // The gallery path passes no overlay state, image bytes or sizes.
            await Navigation.PushAsync(new MergeImagePage(_overlayImageSource, null, null, 0, 0, 0));

            _preview?.CallStop();
            GridCameraPreview.Children.Remove(_preview);
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the hardware back, so only this pop runs.
            Navigation.PopAsync();
            return true;
        }
    }
}
