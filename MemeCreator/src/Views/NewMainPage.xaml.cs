/*
 * Grid of MemeItems from a MainViewModel in which images can be selected, up to a count given at
 * construction, and returned to whoever listens to ImagesSelected. Taps on a cached image or a
 * flow item toggle the item's selection, guarded by the shared CommonHelper.ClickPrevent flag so
 * only one tap is handled at a time. The view model's ReturnSelection is forwarded only while the
 * page is visible. The page also pushes a camera merge page with captured bytes and a page for a
 * personal set.
 */
using MemeCreator.Models;
using MemeCreator.ViewModels;
using System;
using System.Threading.Tasks;
using FFImageLoading.Forms;
using FFImageLoading;
using MemeCreator.Helpers;
using XLabs.Platform.Services.Media;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using System.Linq;
using System.IO;
using MemeCreator.Resources;
using XLabs.Ioc;

namespace MemeCreator.Views
{
    public partial class NewMainPage : ContentPage
	{
		private readonly MainViewModel _viewModel;
	    private readonly ISoundService _soundService;

        /// <summary>
        /// Raised with the sources the view model returns; the merge page uses it to receive
        /// stickers.
        /// </summary>
        public event EventHandler<ImageSource[]> ImagesSelected;

	    private bool isNeedConfirmation;

	    /// <summary>
	    /// Both properties skip unchanged values, so PropertyChanged fires only on a real change.
	    /// </summary>
	    private int maxSelectionCount = 1;

	    public int MaxSelectionCount
	    {
	        get => maxSelectionCount;
	        set
	        {
	            if (maxSelectionCount == value)
	            {
	                return;
	            }
	            maxSelectionCount = value;
	            OnPropertyChanged(nameof(MaxSelectionCount));
	        }
	    }

        public bool IsNeedConfirmation
	    {
	        get => isNeedConfirmation;
	        set
	        {
	            if (isNeedConfirmation == value)
	            {
	                return;
	            }
	            isNeedConfirmation = value;
	            OnPropertyChanged(nameof(IsNeedConfirmation));
	        }
	    }

        /// <summary>
        /// The parameters shadow the properties and go only into the view model, so these page
        /// properties keep their defaults unless set separately.
        /// </summary>
        public NewMainPage(int MaxSelectionCount = 1, bool IsNeedConfirmation = false)
	    {
            InitializeComponent();
	        _viewModel = new MainViewModel
	        {
	            MaxSelectCount = MaxSelectionCount,
                IsNeedConfirmSelection = IsNeedConfirmation
            };
            BindingContext = _viewModel;
	        _soundService = Resolver.Resolve<ISoundService>();

            _viewModel.OnOpenCamera += ViewModelOnOpenCamera;
	        _viewModel.OnOpenPersonalSetPage += OpenPersonalSetPage;
            // FFImageLoading configuration is global, so fades are turned off for every page, not
            // just this one.
            ImageService.Instance.Config.FadeAnimationEnabled = false;
            ImageService.Instance.Config.FadeAnimationForCachedImages = false;
	    }

	    protected override void OnAppearing()
	    {
	        base.OnAppearing();
	        // Paired with the unsubscribe in OnDisappearing, so repeated appearances do not stack
	        // duplicate handlers and selections are forwarded only while visible.
	        _viewModel.ReturnSelection += ViewModelOnReturnSelection;
	        App.OrientationChanged += AppOnOrientationChanged;
	    }

	    protected override void OnDisappearing()
	    {
	        _viewModel.ReturnSelection -= ViewModelOnReturnSelection;
	        App.OrientationChanged -= AppOnOrientationChanged;
	        base.OnDisappearing();
	    }

	    private void ViewModelOnReturnSelection(object sender, ImageSource[] imageSources)
	    {
	        OnImagesSelected(imageSources);
	    }

	    private void OpenPersonalSetPage(object sender, EventArgs eventArgs)
	    {
            Navigation.PushAsync(new AddUserSetPage(_viewModel));
	    }

		private void AppOnOrientationChanged(object sender, int position)
		{
		}



        private async void ViewModelOnOpenCamera(object sender, byte[] eventArgs)
        {
            // The stream factory wraps the bytes in a new MemoryStream on each call, so the source
            // can be read more than once.
            await Navigation.PushAsync(new CameraMergePage(ImageSource.FromStream(() => new MemoryStream(eventArgs))));
        }

		private async Task PlaySound(string fileName)
		{
			// Stops the current sound so two do not overlap.
			_soundService.Stop();
			await _soundService.PlayAsync(fileName);
		}

        /// <summary>
        /// When the view model shows its own go-back, the back button runs that command and is
        /// consumed; otherwise default navigation applies.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (_viewModel.IsGoBackVisible)
            {
                _viewModel.GoBackCommand.Execute(null);
                return true;
            }

            return base.OnBackButtonPressed();
        }

        /// <summary>
        /// Ignores taps while another is being handled or while the image is still loading or has
        /// no source. The tapped image is matched to a MemeItem by URL: the URI's original string,
        /// or the file path for a file source. A selected item is unselected; otherwise its
        /// rendered PNG bytes go with it to SelectImageCommand. The finally clears the guard on
        /// every exit.
        /// </summary>
        private async void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
		{
            if (CommonHelper.ClickPrevent)
            {
                return;
            }

            var cachedImage = sender as CachedImage;
            if (cachedImage.IsLoading || cachedImage.Source == null)
            {
                return;
            }

            CommonHelper.ClickPrevent = true;
            try
		    {
				var currentImage =
					_viewModel.Images.FirstOrDefault(x =>
					{
						var uriSource = cachedImage.Source as UriImageSource;
						if (uriSource == null)
						{
							return x.ImageUrl == (cachedImage.Source as FileImageSource).File;
						}
						return x.ImageUrl == uriSource.Uri.OriginalString;
					});
			    if (currentImage == null)
			    {
			        return;
			    }


			    if (currentImage.IsSelected)
			    {
			        _viewModel.UnselectImageCommand.Execute(currentImage);
			        CommonHelper.ClickPrevent = false;
			        return;
			    }

				// Uses the bytes of the image as displayed, so selection does not need to download
				// it again.
				var imageBinary = await cachedImage.GetImageAsPngAsync();
				if (imageBinary != null)
				{
                    _viewModel.SelectImageCommand.Execute(new Tuple<MemeItem, byte[]>(currentImage, imageBinary));
                    return;
                }
                CommonHelper.ClickPrevent = false;
            }
            finally
            {
                CommonHelper.ClickPrevent = false;
            }
        }

        protected virtual void OnImagesSelected(ImageSource[] e)
        {
            ImagesSelected?.Invoke(this, e);
        }

        /// <summary>
        /// Once the list is empty, the always-true predicate cancels every pending FFImageLoading
        /// task.
        /// </summary>
        private void MainGridView_OnFlowItemDisappearing(object sender, ItemVisibilityEventArgs e)
	    {
	        if (_viewModel.Images.Count == 0)
	        {
	            ImageService.Instance.Cancel(task => true);
	        }
	    }

		/// <summary>
		/// Same selection toggle as the image tap, but the item comes from the event and a
		/// zero-filled 100-byte array is passed in place of image data.
		/// </summary>
		private void MainGridView_OnFlowItemTapped(object sender, ItemTappedEventArgs e)
		{
			if (CommonHelper.ClickPrevent)
			{
				return;
			}

			CommonHelper.ClickPrevent = true;
			try
			{
				var currentItem = e.Item as MemeItem;
				if (currentItem == null)
				{
					return;
				}

				if (currentItem.IsSelected)
				{
					_viewModel.UnselectImageCommand.Execute(currentItem);
					CommonHelper.ClickPrevent = false;
					return;
				}

				var imageBinary = new byte[100];
				if (imageBinary != null)
				{
					_viewModel.SelectImageCommand.Execute(new Tuple<MemeItem, byte[]>(currentItem, imageBinary));
					return;
				}
				CommonHelper.ClickPrevent = false;
			}
			finally
			{
				CommonHelper.ClickPrevent = false;
			}
		}

	    private void MainGridView_OnFlowItemAppearing(object sender, ItemVisibilityEventArgs e)
	    {
        }

        private void CachedImage_OnDownloadStarted(object sender, CachedImageEvents.DownloadStartedEventArgs e)
        {
        }

        private void CachedImage_OnError(object sender, CachedImageEvents.ErrorEventArgs e)
        {
        }

	    private void CachedImage_OnSuccess(object sender, CachedImageEvents.SuccessEventArgs e)
	    {
        }

	    private void CachedImage_OnFinish(object sender, CachedImageEvents.FinishEventArgs e)
	    {
        }
    }
}
