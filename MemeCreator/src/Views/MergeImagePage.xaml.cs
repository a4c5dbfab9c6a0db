/*
 * Shows a background photo with draggable, pinchable sticker overlays and forwards edits, saving
 * and sharing to a MergeImageViewModel. The constructor stores the caller's photo bytes, rotation
 * and old size, subscribes to view-model and gesture-wrapper events, and builds centred Save and
 * Share buttons in code. When the view model reports an added overlay, a StickerView is created,
 * wired to the gesture and delete handlers, and placed in StickersField. New stickers are chosen
 * on a pushed NewMainPage, whose ImagesSelected event pops back and hands the sources to the view
 * model. The background is loaded on first appearance and reloaded on every size change.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FFImageLoading;
using FFImageLoading.Work;
using MemeCreator.Helpers;
using MemeCreator.Models;
using MemeCreator.Resources;
using MemeCreator.ViewModels;
using ExifLib;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XLabs.Platform.Device;
using XLabs.Platform.Services.Media;
using XLabs.Ioc;

namespace MemeCreator.Views
{
	public partial class MergeImagePage : BaseMergePage
	{
		/// <summary>
		/// Resolved through the XLabs Resolver; its Display.Scale is passed with the image size
		/// whenever the background is loaded.
		/// </summary>
		private IDevice _device;

	    /// <summary>
	    /// Raw photo bytes from the caller, handed to LoadBackgroundImage on first appearance.
	    /// </summary>
	    private byte[] _photo;
	    /// <summary>
	    /// Bordered preview built by the platform ISavePicture service; set only when non-null
	    /// bytes are given, otherwise the previous value stays.
	    /// </summary>
	    private byte[] _photoBordered;

	    private ImageSource originalPhoto;
	    private ImageSource borderPhoto;
        
        public ImageViewModel _overlayImage;

        public int CameraRotationFactor;

        public float oldHeight;
        public float oldWidth;

        public float oldX;
        public float oldY;

        /// <summary>
        /// Passed to NewMainPage as the most stickers that can be picked in one visit.
        /// </summary>
        public int MaxMergeStickers { get; } = 20;

        private MergeImageViewModel ViewModel => _viewModel as MergeImageViewModel;

        /// <summary>
        /// Set to the result of the first background load, so later appearances, such as returning
        /// from the sticker picker, skip reloading.
        /// </summary>
        private bool loaded;
        
        public MergeImagePage(ImageSource overlayImageSource, ImageViewModel overlayImage = null, byte[] photo = null,
            int rotationFactor = 0, float oldHeight = 0, float oldWidth = 0)
        {
            InitializeComponent();
            CameraRotationFactor = rotationFactor;
            this.oldHeight = oldHeight;
            this.oldWidth = oldWidth;
            // Clears the shared tap guard so taps work as soon as this page opens.
            CommonHelper.ClickPrevent = false;
            _device = Resolver.Resolve<IDevice>();
            // The view model gets a one-element array with the overlay source and a reference back
            // to this page.
            BindingContext = _viewModel = new MergeImageViewModel(new[] {overlayImageSource}, this);
            _viewModel.BorderChanged += ViewModelOnBorderChanged;
            _viewModel.OverlayImageAdded += ViewModelOnOverlayImageAdded;
            SetPhotoBytes(photo);
            _overlayImage = overlayImage;
            SizeChanged += MergeImagePage_SizeChanged;
            (_viewModel as MergeImageViewModel).OnDemotivatorClicked += ViewModelOnOnDemotivatorClicked;
            StackLayoutWrapper.RotationChanged += StackLayoutWrapperOnRotationChanged;
            StackLayoutWrapper.ScaleChanged += StackLayoutWrapperOnScaleChanged;

            Image image = new Image
            {
                Source = "save128.png",
                HeightRequest = 35,
                WidthRequest = 35,
                Margin = new Thickness(0, 0, 5, 0),
                VerticalOptions = LayoutOptions.Center
            };
            var label = new Label()
            {
                Text = AppResources.Save,
                FontSize = 20,
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center
            };

            var saveStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    image,
                    label
                }
            };

            // Centres the stack in its parent: with a parent 200 wide and a stack 90 wide, x is
            // 100 - 45 = 55. The stack's own size is unknown until it is measured, so these values
            // are stale at first.
            SaveRelativeLayout.Children.Add(
                saveStackLayout,
                Constraint.RelativeToParent((parent) => { return parent.Width / 2 - saveStackLayout.Width / 2; }),
                Constraint.RelativeToParent((parent) => { return parent.Height / 2 - saveStackLayout.Height / 2; }));

            // Forces the layout to re-run the centring constraints once the stack's measured size
            // arrives.
            MergeImagePage.UpdateConstraintsBasedOnWidth(SaveRelativeLayout, saveStackLayout);

            Image image1 = new Image
            {
                Source = "share128.png", 
                HeightRequest = 35, 
                WidthRequest = 35,
                Margin = new Thickness(0, 0, 5, 0),
                VerticalOptions = LayoutOptions.Center
            };
            var label1 = new Label()
            {
                Text = AppResources.Share,
                FontSize = 20,
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center
            };

            var shareStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    image1,
                    label1
                }
            };

            // Same centring as the Save button, applied to the Share stack.
            ShareRelativeLayout.Children.Add(
                shareStackLayout,
                Constraint.RelativeToParent((parent) => { return parent.Width / 2 - shareStackLayout.Width / 2; }),
                Constraint.RelativeToParent((parent) => { return parent.Height / 2 - shareStackLayout.Height / 2; }));

            MergeImagePage.UpdateConstraintsBasedOnWidth(ShareRelativeLayout, shareStackLayout);

            // The view model calls this delegate to open the sticker picker.
            ViewModel.NaviateToStickersAction = NaviateToStickersAction;
        }

        /// <summary>
        /// Each added overlay gets its own StickerView bound to its ImageViewModel and becomes the
        /// active sticker. A tap on it raises it both in the view model's order and in
        /// StickersField, so hit order and drawing order stay in step.
        /// </summary>
        private void ViewModelOnOverlayImageAdded(object sender, ImageViewModel imageViewModel)
        {
            StickerView newSticker = new StickerView
            {
                BindingContext = imageViewModel
            };
            newSticker.MarkerDraged += MarkerDrag;
            newSticker.OverlayImagePanGesture_PanUpdat += OverlayImagePanGesture_PanUpdated;
            newSticker.PinchGestureRecognizer_OnPinchUpdat += PinchGestureRecognizer_OnPinchUpdated;
            newSticker.DeletionTapped += NewStickerOnDeletionTapped;
            newSticker.TappedImage += (o, args) =>
            {
                ViewModel.SetActiveSticker(imageViewModel);
                ViewModel.BringFrontSticker(imageViewModel);
                StickersField.RaiseChild(newSticker);
            };
            StickersField.Children.Add(newSticker);
            ViewModel.SetActiveSticker(imageViewModel);
        }

        /// <summary>
        /// The sender is the StickerView; its binding context identifies the overlay to remove from
        /// the view model before the view itself is removed and the active sticker cleared.
        /// </summary>
        private void NewStickerOnDeletionTapped(object sender, EventArgs eventArgs)
        {
            var stickerView = sender as View;
            var imageViewModel = stickerView.BindingContext as ImageViewModel;
            ViewModel.RemoveOverlayImage(imageViewModel);
            ViewModel.SetActiveSticker(null);
            StickersField.Children.Remove(stickerView);
        }
        
        /// <summary>
        /// Sets the tap guard while the picker is pushed, and the finally clears it whether the
        /// push completes or throws. The picker asks for confirmation and allows up to
        /// MaxMergeStickers images.
        /// </summary>
        private async void NaviateToStickersAction()
        {
            CommonHelper.ClickPrevent = true;
            try
            {
                var page = new NewMainPage(MaxMergeStickers, IsNeedConfirmation: true);
                page.ImagesSelected += StickersSetPageOnImagesSelected;
                await Navigation.PushAsync(page).ConfigureAwait(false);
            }
            finally
            {
                CommonHelper.ClickPrevent = false;
            }
        }

        /// <summary>
        /// Unsubscribes first so this picker instance reports only once, pops it, then adds the
        /// chosen sources sized to the current BackgroundImg.
        /// </summary>
        private async void StickersSetPageOnImagesSelected(object sender, ImageSource[] imageSources)
        {
            (sender as NewMainPage).ImagesSelected -= StickersSetPageOnImagesSelected;

            await Navigation.PopAsync();
            await ViewModel.AddOverlayImage(imageSources, (float)BackgroundImg.Width, (float)BackgroundImg.Height)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Constraint expressions are evaluated only during layout, so every Width or Height change
        /// on the view forces the layout to recompute them. The handler stays attached for the life
        /// of the view.
        /// </summary>
        public static void UpdateConstraintsBasedOnWidth(RelativeLayout layout, View view)
        {
            view.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "Width" || e.PropertyName == "Height")
                    //please notice that you need to do the invalidation here
                    //as the constraint expressions are evaluated in the LayoutChildren call
                    layout.ForceLayout();
            };
        }

        public void SetPhotoBytes(byte[] bytes)
	    {
	        _photo = bytes;
	        if (bytes != null)
	        {
	            _photoBordered = DependencyService.Get<ISavePicture>().CreatePreviewDemotivatorBoder(_photo);
	        }
	    }

	    private void ViewModelOnBorderChanged(object sender, bool b)
	    {
	    }

	    /// <summary>
	    /// On first appearance, loads the background at BackgroundImg's size and the device scale,
	    /// together with the photo and overlay. The main loading flag is cleared whatever the
	    /// outcome; if loading failed, the page pops itself and ignores any exception from that
	    /// pop.
	    /// </summary>
	    protected override async void OnAppearing()
		{
			base.OnAppearing();
			if (!loaded)
			{
			    loaded = await
			        (_viewModel as MergeImageViewModel).LoadBackgroundImage((float) BackgroundImg.Width,
			            (float) BackgroundImg.Height, (float) _device.Display.Scale,
			            _photo,
			            _overlayImage);
			}
            
			ViewModelHolder.MainVm.IsLoading = false;
			//picture not loaded
			if (!loaded)
			{
                try
			    { 
                    await Navigation.PopAsync();
			    }
                catch(Exception e)
                { }
			}
		}

        /// <summary>
        /// Reloads the existing background source at the new size, then centres the overlay: with a
        /// background 400 wide and an overlay 100 wide, x = (400 - 100) / 2 = 150.
        /// </summary>
        private async void MergeImagePage_SizeChanged(object sender, EventArgs e)
	    {
	        if (_viewModel.BackgroundImageVM != null)
	        {
	            await (_viewModel as MergeImageViewModel).LoadBackgroundImage(_viewModel.BackgroundImageVM.Source,
	                (float) BackgroundImg.Width,
	                (float) BackgroundImg.Height,
                    (float) _device.Display.Scale); // load background image
	        }

	        if (_viewModel.OverlayImageVM != null)
	        {
	            _viewModel.MoveOverlayImage(((float) BackgroundImg.Width - _viewModel.OverlayImageVM.DisplayWidth) / 2f,
	                ((float) BackgroundImg.Height - _viewModel.OverlayImageVM.DisplayHeight) / 2f);
	        }
	    }

	    private void TapBack_OnTapped(object sender, EventArgs e)
		{
		    GetBackToCamera();
        }

	    private async void ViewModelOnOnDemotivatorClicked(object sender, EventArgs eventArgs)
	    {
	    }


        private void OnSaveClicked(object sender, EventArgs args)
		{
		    (_viewModel as MergeImageViewModel).SaveCommand.Execute(null);
        }

		private void OnShareClicked(object sender, EventArgs args)
		{
            (_viewModel as MergeImageViewModel).ShareCommand.Execute(null);
        }

        /// <summary>
        /// Returning true stops the platform's own back handling, since GetBackToCamera has already
        /// popped the page.
        /// </summary>
        protected override bool OnBackButtonPressed()
	    {
	        GetBackToCamera();
	        return true;
	    }

	    /// <summary>
	    /// A tap anywhere on the bound area moves keyboard focus to the text entry.
	    /// </summary>
	    private void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
	    {
	        EntryText.Focus();
	    }


	    public void GetBackToCamera()
	    {
	        Navigation.PopAsync();
        }

	    public void GetBackToStickers()
	    {
            try
            {
                // Returns to the root of the navigation stack; the call is not awaited.
                Navigation.PopToRootAsync();
            }
            catch
            { }
        }

        protected override void AddImage()
	    {

	    }
	}

    /// <summary>
    /// StackLayout holding rotation and scale values that the merge page listens to through
    /// StackLayoutWrapper. Each setter notifies bindings and raises its event on every assignment,
    /// even when the value is unchanged.
    /// </summary>
    public class FormsGestureView : StackLayout
    {
        private float rotationInfo;
        public float RotationInfo
        {
            get => rotationInfo;
            set
            {
                rotationInfo = value;
                // Rotation changes also send a ScaleInfo notification before their own.
                OnPropertyChanged(nameof(ScaleInfo));
                OnPropertyChanged(nameof(RotationInfo));
                RotationChanged?.Invoke(this, value);
            }
        }

        private float scaleInfo;
        public float ScaleInfo
        {
            get => scaleInfo;
            set
            {
                scaleInfo = value;
                OnPropertyChanged(nameof(ScaleInfo));
                ScaleChanged?.Invoke(this, value);
            }
        }

        public event EventHandler<float> RotationChanged;

        public event EventHandler<float> ScaleChanged;
    }

    public class MyEntry : Xamarin.Forms.Entry
    {
    }
}
