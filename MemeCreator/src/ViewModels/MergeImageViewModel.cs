/*
 * Drives the result screen, where a background photo is combined with movable overlay stickers
 * into one image. The background comes either from supplied bytes or from the media picker, and is
 * resized into the container and centred in BackgroundImageVM. Stickers are resized, placed
 * relative to that background, and kept in OverlayImagesVM, with OverlayImageVM as the active one.
 * BackgroundImageVM must be loaded before stickers are added, because their placement reads its
 * position and size. Save and Share merge everything into bytes, optionally turn the result into a
 * demotivator, and hand it to the platform picture service; SavedPreviously links Share to later
 * drags.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using ExifLib;
using MemeCreator.Helpers;
using MemeCreator.Models;
using MemeCreator.Resources;
using MemeCreator.Views;
using Xamarin.Forms;
using XLabs;
using XLabs.Platform.Services.Media;
using XLabs.Ioc;

namespace MemeCreator.ViewModels
{
	public class MergeImageViewModel : BaseMergeViewModel
	{
		#region Fields
		/// <summary>
		/// Stickers passed in at construction; LoadBackgroundImage adds them once and then clears
		/// this field.
		/// </summary>
		ImageSource[] _overlayImageSource;
		IMediaPicker _mediaPicker;
		IMergeImages _imageMerger;
		ITransformImage _imageTransformer;
		bool _isDemotivator;
		string _demoText;
		/// <summary>
		/// Path returned by the last save or share; Share passes it back so an unchanged image can
		/// be reused.
		/// </summary>
		string _pathFile;
		MergeImagePage _view;
		IToastService _toastService;
		ICommand _saveCommand, _shareCommand, _demotivatorCommand;
		/// <summary>
		/// True while Save runs; BringFrontSticker ignores reorder requests during that time.
		/// </summary>
		bool isSaving;
		Action _navigateAction;
		#endregion

		#region Ctor
		/// <summary>
		/// Sets the scale and angle limits for stickers, wires the commands, fills DemoText with
		/// its placeholder and hides the selection border.
		/// </summary>
		public MergeImageViewModel(ImageSource[] overlayImageSource, MergeImagePage view)
		{
			_analyticsService = DependencyService.Get<IAnalyticsService> ();
			_analyticsService.TrackScreen ("Result");

			_mediaPicker = Resolver.Resolve<IMediaPicker>();
			_imageMerger = Resolver.Resolve<IMergeImages>();
			_imageTransformer = Resolver.Resolve<ITransformImage>();
			_toastService = Resolver.Resolve<IToastService>();

			MinScale = MergeImageConstants.MergeStickerMinScale;
			MaxScale = MergeImageConstants.MergeStickerMaxScale;

			MinAngle = MergeImageConstants.MergeStickerMinAngle;
			MaxAngle = MergeImageConstants.MergeStickerMaxAngle;

			_overlayImageSource = overlayImageSource;
			_view = view;

			SaveCommand = new Command(Save);
			ShareCommand = new Command(Share);
			DemotivatorCommand = new Command(ChangeDemotivatorState);
			ResetDemoText();

			IsBorderVisible = false;
		}
		#endregion

		/// <summary>
		/// Loads the background from photo bytes when they are given, and otherwise from a picked
		/// picture. Stickers from the constructor are then placed, using overlayImage as their
		/// earlier camera-preview placement. Returns true once a background was loaded by either
		/// route; if the picker yields nothing, the stickers are still added but false is returned.
		/// </summary>
		public async Task<bool> LoadBackgroundImage(float containerWidth, float containerHeight, float scale, byte[] photo, ImageViewModel overlayImage)
		{
			bool loaded = false;
			IsBusy = true;
			MediaFile photoFile = null;
			float rotate = 0;

			if(photo != null)
			{
				Stream stream = new MemoryStream(photo.Length);
				stream.Write (photo, 0, photo.Length);

				// Caps the resize factor so the stored pixels are at most twice the container
				// size; for example, a scale of 3 becomes 2.
				scale = Math.Min(2, scale);
				await LoadBackgroundImage(photo, containerWidth, containerHeight, scale);

				loaded = true;
			}
			else
			{
				try
				{
					photoFile = await CommonHelper.SelectPicture(_mediaPicker);
				}
				catch
				{
					// Any exception from the picker ends the busy state and returns false before
					// any stickers are added.
					IsBusy = false;
					return false;
				}
			}

			if (photoFile != null)
			{
				loaded = true;
				
				// Turns the EXIF orientation into the rotation applied while resizing;
				// orientations not listed here are treated as upright.
				switch(photoFile.Exif.Orientation)
				{
					case ExifOrientation.BottomRight:  rotate = 180; break;
					case ExifOrientation.TopRight: rotate = 90; break;
					case ExifOrientation.BottomLeft: rotate = 270; break;
					default: rotate = 0; break;
				}

				// Disposes both the media file and its stream once the resized bytes have been
				// produced.
				using (photoFile)
				using (var photoSource = photoFile.Source)
				{
					var im = await InitBackgroundImage(photoSource, containerWidth, containerHeight, Math.Min(2, scale), rotate);
					_view.SetPhotoBytes(im);
				}
			}

			if (_overlayImageSource != null && _overlayImageSource.Any())
			{
				foreach (var source in _overlayImageSource)
				{
					await AddOverlayImage(source, overlayImage, containerWidth, containerHeight);
				}
				// Clearing the field stops a later call from adding the same stickers a second
				// time.
				_overlayImageSource = null;
				_view._overlayImage = OverlayImageVM;
			}

			IsBusy = false;
			return loaded;
		}

		/// <summary>
		/// Adds several stickers centred in the container; the finally block clears IsBusy even if
		/// one of them fails.
		/// </summary>
		public async Task AddOverlayImage(ImageSource[] sources, float containerWidth, float containerHeight)
		{
			IsBusy = true;
			try
			{
				foreach (var source in sources)
				{
					await AddOverlayImage(source, null, containerWidth, containerHeight);
				}
			}
			finally
			{
				IsBusy = false;
			}
		}

		/// <summary>
		/// Resizes the sticker, places it (centred when imagViewModel is null), adjusts it to the
		/// background, adds it to the list and raises the added event. OverlayImageVM is always
		/// reset to the first sticker in the list, not to the one just added.
		/// </summary>
		public async Task AddOverlayImage(ImageSource source, ImageViewModel imagViewModel, float containerWidth, float containerHeight)
		{
			var overlayImage = await GetOverlayImage(source, (float)MergeImageConstants.MergeStickerDisplaySize.Width, (float)MergeImageConstants.MergeStickerDisplaySize.Height, MergeImageConstants.MergeStickerRealScale);
			InitOverlayPosition(imagViewModel, overlayImage, BackgroundImageVM, containerWidth, containerHeight);
			FixImagePositionDependOnPrview(BackgroundImageVM, overlayImage, containerHeight, containerWidth);
			MoveMarker(overlayImage);//!!! for size
			OverlayImagesVM.Add(overlayImage);
			OverlayImageVM = OverlayImagesVM?.FirstOrDefault();
			OnOverlayImageAdded(overlayImage);
		}

		public void SetActiveSticker(ImageViewModel sticker)
		{
			// A null argument selects the first sticker, or none when the list is empty.
			if (sticker == null) { sticker = OverlayImagesVM.FirstOrDefault (); }

			// Iterates a read-only copy, so only the chosen sticker ends up showing its border.
			foreach(var item in OverlayImagesVM.ToReadOnlyCollection())
			{
				item.IsBorderVisible = item == sticker;
			}

			OverlayImageVM = sticker;
		}

		/// <summary>
		/// Places overlayVM either at the container centre or where overlayImage sat on the camera
		/// preview, mapped onto the loaded background.
		/// </summary>
		void InitOverlayPosition(ImageViewModel overlayImage, ImageViewModel overlayVM, ImageViewModel background, float containerWidth, float containerHeight)
		{
			if (overlayImage == null)
			{
				// Centres the sticker; for example, a 400-wide container and a 100-wide sticker
				// give x = 150.
				MoveOverlayImage(overlayVM, ((containerWidth - overlayVM.DisplayWidth) / 2), ((containerHeight - overlayVM.DisplayHeight) / 2));
				return;
			}

			int angleToAdd = 0;
			float x = 0, y = 0, overlayImageScale = 1;

			// Both branches use the same formulas. A CameraRotationFactor outside 0 to 3 leaves x
			// and y at 0, the angle unchanged and the scale at 1.
			if (CommonHelper.FrontCamera == 0)
			{
				switch (_view.CameraRotationFactor)
				{
					case 0:
						angleToAdd = 0;
						// The preview is scaled to the background height, and the last term keeps
						// the sticker centred while it is scaled. For example, with a background
						// height of 600, an old height of 300 (scale 2), a background offset of
						// 10, X = 50 and width 100: x = 10 + 100 + 50 = 160.
						overlayImageScale = background.DisplayHeight / _view.oldHeight;
						x = (background.X - _view.oldX) + (overlayImage.X * overlayImageScale) - (1-overlayImageScale) * 0.5f * overlayImage.DisplayWidth;
						y = (background.Y - _view.oldY) + (overlayImage.Y * overlayImageScale) - (1 - overlayImageScale) * 0.5f * overlayImage.DisplayHeight;
						break;
					case 1:
						angleToAdd = 90;
						// For quarter turns, the preview width lies along the background height,
						// so it sets the scale, and the preview X and Y are swapped into the
						// rotated frame.
						overlayImageScale = background.DisplayHeight / _view.oldWidth;
						x = (background.X - _view.oldX) + ((_view.oldHeight - overlayImage.Y - overlayImage.DisplayWidth + (overlayImage.DisplayWidth - overlayImage.DisplayHeight) / 2) * overlayImageScale) - (1 - overlayImageScale) * 0.5f * overlayImage.DisplayWidth;
						y = (background.Y - _view.oldY) + ((overlayImage.X + (overlayImage.DisplayWidth - overlayImage.DisplayHeight) / 2) * overlayImageScale) - (1 - overlayImageScale) * 0.5f * overlayImage.DisplayHeight;
						break;
					case 2:
						angleToAdd = 0;
						overlayImageScale = background.DisplayHeight / _view.oldHeight;
						x = (background.X - _view.oldX) + (overlayImage.X * overlayImageScale) - (1 - overlayImageScale) * 0.5f * overlayImage.DisplayWidth;
						y = (background.Y - _view.oldY) + (overlayImage.Y * overlayImageScale) - (1 - overlayImageScale) * 0.5f * overlayImage.DisplayHeight;
						break;
					case 3:
						angleToAdd = 270;
						overlayImageScale = background.DisplayHeight / _view.oldWidth;
						x = (background.X - _view.oldX) + ((overlayImage.Y - (overlayImage.DisplayWidth - overlayImage.DisplayHeight) / 2) * overlayImageScale) - (1 - overlayImageScale) * 0.5f * overlayImage.DisplayWidth;
						y = (background.Y - _view.oldY) + ((_view.oldWidth - overlayImage.X - overlayImage.DisplayWidth + (overlayImage.DisplayWidth - overlayImage.DisplayHeight) / 2) * overlayImageScale) - (1 - overlayImageScale) * 0.5f * overlayImage.DisplayHeight;
						break;
				}
			}
			else
			{
				switch (_view.CameraRotationFactor)
				{
					case 0:
						angleToAdd = 0;
						overlayImageScale = background.DisplayHeight / _view.oldHeight;
						x = (background.X - _view.oldX) + (overlayImage.X * overlayImageScale) - (1 - overlayImageScale) * 0.5f * overlayImage.DisplayWidth;
						y = (background.Y - _view.oldY) + (overlayImage.Y * overlayImageScale) - (1 - overlayImageScale) * 0.5f * overlayImage.DisplayHeight;
						break;
					case 1:
						angleToAdd = 90;
						overlayImageScale = background.DisplayHeight / _view.oldWidth;
						x = (background.X - _view.oldX) + ((_view.oldHeight - overlayImage.Y - overlayImage.DisplayWidth + (overlayImage.DisplayWidth - overlayImage.DisplayHeight) / 2) * overlayImageScale) - (1 - overlayImageScale) * 0.5f * overlayImage.DisplayWidth;
						y = (background.Y - _view.oldY) + ((overlayImage.X + (overlayImage.DisplayWidth - overlayImage.DisplayHeight) / 2) * overlayImageScale) - (1 - overlayImageScale) * 0.5f * overlayImage.DisplayHeight;
						break;
					case 2:
						angleToAdd = 0;
						overlayImageScale = background.DisplayHeight / _view.oldHeight;
						x = (background.X - _view.oldX) + (overlayImage.X * overlayImageScale) - (1 - overlayImageScale) * 0.5f * overlayImage.DisplayWidth;
						y = (background.Y - _view.oldY) + (overlayImage.Y * overlayImageScale) - (1 - overlayImageScale) * 0.5f * overlayImage.DisplayHeight;
						break;
					case 3:
						angleToAdd = 270;
						overlayImageScale = background.DisplayHeight / _view.oldWidth;
						x = (background.X - _view.oldX) + ((overlayImage.Y - (overlayImage.DisplayWidth - overlayImage.DisplayHeight) / 2) * overlayImageScale) - (1 - overlayImageScale) * 0.5f * overlayImage.DisplayWidth;
						y = (background.Y - _view.oldY) + ((_view.oldWidth - overlayImage.X - overlayImage.DisplayWidth + (overlayImage.DisplayWidth - overlayImage.DisplayHeight) / 2) * overlayImageScale) - (1 - overlayImageScale) * 0.5f * overlayImage.DisplayHeight;
						break;
				}
			}

			MoveOverlayImage(overlayVM, x, y);
			overlayVM.Angle = overlayImage.Angle + angleToAdd;
			// The sticker keeps its own rotation and scale, plus the turn and zoom of the mapping.
			overlayVM.Scale = overlayImage.Scale * overlayImageScale;
		}

		float GetOverlayImageRealAngle(ImageViewModel overlay)
		{
			// A missing sticker counts as unrotated.
			return overlay != null ? overlay.Angle : 0f;
		}

		/// <summary>
		/// Resizes the sticker to its display size times scale, then shows it at the pixel size
		/// divided by scale; for example, a 100-unit box at scale 3 holds 300 pixels but displays
		/// at 100.
		/// </summary>
		async Task<ImageViewModel> GetOverlayImage(ImageSource overlayImageSource, float containerWidth, float containerHeight, float scale)
		{
			IsBusy = true;
			var overlay = new ImageViewModel(containerWidth, containerHeight);
			var resizedSticker = await _imageTransformer.ResizeAsyncOnRect (overlayImageSource, (int)(containerWidth * scale), (int)(containerHeight * scale), 0);
			// The factory opens a fresh stream over the bytes on each call, so the image source
			// can be read more than once.
			overlay.LoadImageSource(
				ImageSource.FromStream(() => new MemoryStream(resizedSticker.Source)),
				resizedSticker.Width, resizedSticker.Height,
				resizedSticker.Width / scale, resizedSticker.Height / scale);
			IsBusy = false;
			return overlay;
		}

		/// <summary>
		/// Does nothing for null bytes; the resized bytes returned by InitBackgroundImage are
		/// discarded here.
		/// </summary>
		public async Task LoadBackgroundImage(byte[] source, float containerWidth, float containerHeight, float scale)
		{
			if (source != null)
			{
				await InitBackgroundImage(new MemoryStream(source), containerWidth, containerHeight, scale);
			}
		}

		/// <summary>
		/// Always replaces BackgroundImageVM, even for a null or empty stream, in which case the
		/// background stays empty and null is returned. Otherwise the image is resized to the
		/// container times scale with the given rotation, and the resized bytes are returned.
		/// </summary>
		public async Task<byte[]> InitBackgroundImage(Stream source, float containerWidth, float containerHeight, float scale, float rotate = 0)
		{
			BackgroundImageVM = new ImageViewModel(containerWidth, containerHeight);

			if (source != null && source.Length > 0)
			{
				var resized = await _imageTransformer.ResizeAsyncOnRect(source, (int) (containerWidth * scale), (int) (containerHeight * scale), rotate);

				var result = resized.Source;

				BackgroundImageVM.LoadImageSource(
					ImageSource.FromStream(() => new MemoryStream(result)),
					resized.Width,
					resized.Height,
					resized.Width / scale,
					resized.Height / scale); //set view size corresponding scale
				

				// Centres the displayed image; for example, a 400-wide container, RealWidth 600
				// and scale 2 give X = (400 - 300) / 2 = 50.
				BackgroundImageVM.X = (containerWidth - (BackgroundImageVM.RealWidth / scale)) / 2;
				BackgroundImageVM.Y = (containerHeight - (BackgroundImageVM.RealHeight / scale)) / 2;

				BackgroundImageVM.Source = resized.Source;

				return result;
			}
			return null;
		}

		/// <summary>
		/// These helpers ask each sticker for its position, scale and angle measured against the
		/// given background, for use in merging.
		/// </summary>
		float GetOverlayImageRealScaleWidth(ImageViewModel background, ImageViewModel overlay)
		{
			return overlay.GetOverlayImageRealScaleWidth (background);
		}

		float GetOverlayImageRealScaleHeight(ImageViewModel background, ImageViewModel overlay)
		{
			return overlay.GetOverlayImageRealScaleHeight (background);

		}

		float GetOverlayImageRealX(ImageViewModel background, ImageViewModel overlay)
		{
			return overlay.GetOverlayImageRealX (background);
		}

		float GetOverlayImageRealY(ImageViewModel background, ImageViewModel overlay)
		{
			return overlay.GetOverlayImageRealY (background);
		}

		/// <summary>
		/// Any drag marks the result as changed, so the next Share does not reuse the previously
		/// shared file.
		/// </summary>
		public override void TranslateOverlayImage(float totalX, float totalY)
		{
			base.TranslateOverlayImage(totalX, totalY);
			SavedPreviously = false;
		}

		public Task<byte[]> MergeImages(bool setNewImage = false, bool saveNewImage = true)
		{
			// Merges from a snapshot array, so list changes made during the await do not affect
			// this merge.
			return MergeImages(BackgroundImageVM, OverlayImagesVM.ToArray(), setNewImage, saveNewImage);
		}

		async Task<byte[]> MergeImages(ImageViewModel background, ImageViewModel[] images, bool setNewImage = false, bool saveNewImage = true)
		{
			IsBusy = true;

			// Each sticker is described by its image, position, scale and rotation relative to the
			// background image.
			var result = await _imageMerger.Merge(background.ImageSource, images.Select(x => GetMergeInfo(background, x)).ToArray());

			IsBusy = false;

			return result;
		}

		MergeImageInfo GetMergeInfo(ImageViewModel background, ImageViewModel overlay)
		{
			return new MergeImageInfo()
			{
				Image = overlay.ImageSource,
				X = GetOverlayImageRealX(background, overlay),
				Y = GetOverlayImageRealY(background, overlay),
				ScaleX = GetOverlayImageRealScaleWidth(background, overlay),
				ScaleY = GetOverlayImageRealScaleHeight(background, overlay),
                Rotate = GetOverlayImageRealAngle(overlay)
			};
		}

		/// <summary>
		/// Raised after IsDemotivator actually changes value.
		/// </summary>
		public event EventHandler OnDemotivatorClicked;

		public ICommand SaveCommand
		{
			get { return _saveCommand; }
			set
			{
				if (Equals(_saveCommand, value))
					return;
				_saveCommand = value;
				OnPropertyChanged();
			}
		}

		public ICommand ShareCommand
		{
			get { return _shareCommand; }
			set
			{
				if (Equals(_shareCommand, value))
					return;
				_shareCommand = value;
				OnPropertyChanged();
			}
		}

		public ICommand DemotivatorCommand
		{
			get { return _demotivatorCommand; }
			set
			{
				if (Equals(_demotivatorCommand, value))
					return;
				_demotivatorCommand = value;
				OnPropertyChanged();
			}
		}

		public bool IsDemotivator
		{
			get { return _isDemotivator; }
			set
			{
				if (_isDemotivator == value)
					return;
				SetProperty(ref _isDemotivator, value);
				// The event fires on every change, but analytics are recorded only when the mode
				// is switched on.
				OnDemotivatorClicked?.Invoke(this, EventArgs.Empty);

				if (value)
				{
					_analyticsService.TrackEvent(new AnalyticsEventModel(AnalyticsEventEnum.Demotivator, null, ViewModelHolder.MainVm.SelectedImageUrl));
				}

			}
		}

		public string DemoText
		{
			get { return _demoText; }
			set
			{
				if (string.Equals(_demoText, value, StringComparison.Ordinal))
					return;
				SetProperty(ref _demoText, value);
			}
		}

		public void ChangeDemotivatorState()
		{
			IsDemotivator = !IsDemotivator;
		}

		/// <summary>
		/// Merges the image (as a demotivator if that mode is on), writes it to disk, shows a toast
		/// and returns the view to the sticker list. It does not set SavedPreviously.
		/// </summary>
		async void Save()
		{
			isSaving = true;
			var savePicService = DependencyService.Get<ISavePicture>();
			_pathFile = savePicService.SavePictureToDisk("memecreator", await GetImageBytes());

			_analyticsService.TrackEvent (new AnalyticsEventModel(AnalyticsEventEnum.Save, null, ViewModelHolder.MainVm.SelectedImageUrl));

			_toastService.ShowToast(AppResources.ImageHasBeenSaved);
			_view.GetBackToStickers();

			isSaving = false;
		}

		async void Share()
		{
			// After a change, the stored path is dropped so that Share produces a new file instead
			// of reusing the old one.
			if (!SavedPreviously)
			{
				_pathFile = null;
			}

			var savePicService = DependencyService.Get<ISavePicture>();
			_pathFile = savePicService.Share("memecreator", await GetImageBytes(), _pathFile);
			// The toast appears only on the first share after a change; later shares of the same
			// image stay silent.
			if (!SavedPreviously)
				_toastService.ShowToast(AppResources.ImageHasBeenSaved);
			SavedPreviously = true;

			_analyticsService.TrackEvent (new AnalyticsEventModel(AnalyticsEventEnum.Share, null, ViewModelHolder.MainVm.SelectedImageUrl));
		}

		async Task<byte[]> GetImageBytes()
		{
			// The demotivator frame is applied to the merged bytes, using the current DemoText as
			// its caption.
			var imageSource = await MergeImages();
			if (IsDemotivator)
				imageSource = DependencyService.Get<ISavePicture>().CreateDemotivator(imageSource, DemoText);
			return imageSource;
		}

		void ResetDemoText()
		{
			// Starts with the placeholder caption from the resources.
			DemoText = AppResources.TypeTextHere;
		}

		public void FixImagePositionDependOnPrview(float oldheight, float oldWidth)
		{
			// Applies the preview correction to the background and the active sticker.
			FixImagePositionDependOnPrview(BackgroundImageVM, OverlayImageVM, oldheight, oldWidth);
		}

		public void FixImagePositionDependOnPrview(ImageViewModel background, ImageViewModel image, float oldHeight, float oldWidth)
		{
			// Shift is half the gap between the background's right edge and the old preview width.
			// For example, with oldWidth 400, X = 20 and width 300, shift = 40 and the factor is
			// 0.2, so scale 1 becomes 0.8 and X and Y each drop by 40; a background wider than the
			// preview makes the shift negative and increases the scale.
			float shift = (oldWidth - background.X - background.DisplayWidth) / 2;

			float sizeTotalFactor = shift * 2 / oldWidth;

			image.Scale -= sizeTotalFactor;

			image.Y -= shift;
			image.X -= shift;
		}

		public Action NaviateToStickersAction
		{
			get
			{
				return _navigateAction;
			}

			set
			{
				if (object.Equals(_navigateAction, value))
					return;
				_navigateAction = value;
				// Raises change notices for both properties, so bindings re-read the command that
				// invokes the new action.
				OnPropertyChanged(nameof(NavigateToStickersCommand));
				OnPropertyChanged(nameof(NaviateToStickersAction));
			}
		}

		public ICommand NavigateToStickersCommand
		{
			// A new Command is created on each read and invokes whatever action is set at that
			// moment.
			get { return new Command(NavigateToStickersExecute); }
		}

		void NavigateToStickersExecute()
		{
			NaviateToStickersAction?.Invoke();
		}

		public void RemoveOverlayImage(ImageViewModel imageViewModel)
		{
			OverlayImagesVM.Remove(imageViewModel);
		}

		/// <summary>
		/// Moves the sticker to the end of the list; this is ignored while saving or when there are
		/// fewer than two stickers.
		/// </summary>
		public void BringFrontSticker(ImageViewModel image)
		{
			if (isSaving)
			{
				return;
			}

			if (OverlayImagesVM.Count <= 1)
			{
				return;
			}
			OverlayImagesVM.Remove(image);
			// Inserting at Count after the removal places the sticker last.
			OverlayImagesVM.Insert(OverlayImagesVM.Count, image);
		}
	}
}
