/*
 * Code-behind for a Grid that shows one sticker bound to an ImageViewModel. When the binding
 * context changes, it moves its PropertyChanged subscription to the new view model and repaints
 * the three frame outlines. It repaints again whenever IsBorderVisible changes. Pan, pinch and
 * marker-drag gestures are re-raised as public events only while the view model's IsCanMove is
 * true. Taps and the deletion button are re-raised unconditionally.
 */
using System;
using System.ComponentModel;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XLabs.Ioc;

namespace MemeCreator.Views
{
	public partial class StickerView : Grid
	{
		private ViewModels.ImageViewModel _currentVm;

		public StickerView ()
		{
			InitializeComponent ();
			this.BindingContextChanged += OnBindingContextChanged;
		}

		private void OnBindingContextChanged(object sender, EventArgs eventArgs)
		{
			// Repaints for the new context before resubscribing. A context that is not an
			// ImageViewModel leaves the current colours untouched.
			ChangeFrameColor();
			if (_currentVm != null)
			{
				_currentVm.PropertyChanged -= ViewmodelOnPropertyChanged;
			}
			ViewModels.ImageViewModel oldVm = BindingContext as ViewModels.ImageViewModel;
			_currentVm = oldVm;
			if (oldVm == null)
			{
				return;
			}

			// Removing the handler before adding it keeps a single subscription, even if the same
			// view model is set again.
			oldVm.PropertyChanged -= ViewmodelOnPropertyChanged;
			oldVm.PropertyChanged += ViewmodelOnPropertyChanged;
		}

		private void ViewmodelOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
		{
			if (propertyChangedEventArgs.PropertyName == "IsBorderVisible")
			{
				ChangeFrameColor();
			}
		}

		private void ChangeFrameColor()
		{
			var newVm = BindingContext as ViewModels.ImageViewModel;
			if (newVm == null)
			{
				return;
			}

			// The eight-digit colour has zero alpha, so while the border is hidden all three
			// outlines become transparent.
			CustomFrame1.SetOutLineColor(newVm.IsBorderVisible ? Color.FromHex("009688") : Color.FromHex("00FFFFFF"));
			CustomFrame2.SetOutLineColor(newVm.IsBorderVisible ? Color.FromHex("FFF") : Color.FromHex("00FFFFFF"));
			CustomFrame3.SetOutLineColor(newVm.IsBorderVisible ? Color.FromHex("009688") : Color.FromHex("00FFFFFF"));
		}

		public event EventHandler<PanUpdatedEventArgs> MarkerDraged;

		protected void MarkerDrag (object sender, PanUpdatedEventArgs e)
		{
			OnMarkerDraged (sender, e);
		}

		public event EventHandler<PanUpdatedEventArgs> OverlayImagePanGesture_PanUpdat;

		protected void OverlayImagePanGesture_PanUpdated (object sender, PanUpdatedEventArgs e)
		{
			OnOverlayImagePanGesturePanUpdat (sender, e);
		}

		public event EventHandler<PinchGestureUpdatedEventArgs> PinchGestureRecognizer_OnPinchUpdat;

		protected void PinchGestureRecognizer_OnPinchUpdated (object sender, PinchGestureUpdatedEventArgs e)
		{
			OnPinchGestureRecognizerOnPinchUpdat (sender, e);
		}

		protected virtual void OnMarkerDraged (object sender, PanUpdatedEventArgs e)
		{
			// These forwarders require BindingContext to be an ImageViewModel. Gestures are
			// dropped while IsCanMove is false.
			if ((BindingContext as ViewModels.ImageViewModel).IsCanMove)
				MarkerDraged?.Invoke (sender, e);
		}

		protected virtual void OnOverlayImagePanGesturePanUpdat (object sender, PanUpdatedEventArgs e)
		{
			if ((BindingContext as ViewModels.ImageViewModel).IsCanMove)
				OverlayImagePanGesture_PanUpdat?.Invoke (sender, e);
		}

		protected virtual void OnPinchGestureRecognizerOnPinchUpdat (object sender, PinchGestureUpdatedEventArgs e)
		{
			if ((BindingContext as ViewModels.ImageViewModel).IsCanMove)
				PinchGestureRecognizer_OnPinchUpdat?.Invoke (sender, e);
		}

		public event EventHandler<EventArgs> TappedImage;

		void OnImageTapped (object sender, EventArgs e)
		{
			OnTappedImage (sender);
		}

		protected virtual void OnTappedImage (object sender)
		{
			TappedImage?.Invoke (sender, EventArgs.Empty);
		}

		public event EventHandler DeletionTapped;

		void Button_OnClicked (object sender, EventArgs e)
		{
			OnDeletionTapped ();
		}

		protected virtual void OnDeletionTapped ()
		{
			// Raised with the view itself as sender, unlike TappedImage, which passes on the
			// original sender.
			DeletionTapped?.Invoke (this, EventArgs.Empty);
		}

		void OverlayImg_OnFocused (object sender, FocusEventArgs e)
		{
		}
	}
}
