/*
 * Keeps the state of an image merge screen: a background image, the overlay being edited, its
 * marker, scale and angle limits, and flags for border visibility, busy and saved state. Each of
 * these properties raises PropertyChanged only when its value actually changes. An overlay is
 * moved by TranslateOverlayImage or by MoveOverlayImage. TranslateOverlayImage takes a pan delta,
 * turns it by the overlay's rotation and scale, and adds it. MoveOverlayImage takes an absolute
 * position. Both clamp X and Y between bounds derived from BackgroundImageVM and the overlay's
 * rotated size, then publish the overlay's marker as OverlayMarker.
 */
using System;
using System.Collections.Generic;
using FFImageLoading.Forms;
using System.Linq;
using MemeCreator.Helpers;
using MemeCreator.Models;
using RALLENIX.DTO;
using Xamarin.Forms;
using XLabs.Ioc;
using XLabs.Platform.Device;

namespace MemeCreator.ViewModels
{
	public class BaseMergeViewModel : BaseViewModel
	{
		public ImageViewModel BackgroundImageVM
		{
			get
			{
				return this.backgroundImageVM;
			}

			set
			{
				if (object.Equals(this.backgroundImageVM, value))
				{
					return;
				}

				this.backgroundImageVM = value;
				this.OnPropertyChanged(nameof(this.BackgroundImageVM));
			}
		}

		/// <summary>
		/// The property only exposes a plain list, so adding or removing items raises no change
		/// notification. Derived classes can announce an addition through OnOverlayImageAdded.
		/// </summary>
		public List<ImageViewModel> OverlayImagesVM { get; } = new List<ImageViewModel>();

		public ImageViewModel OverlayImageVM
		{
			get
			{
				return this.overlayImageVM;
			}

			set
			{
				if (object.Equals(this.overlayImageVM, value))
				{
					return;
				}

				this.overlayImageVM = value;
				this.OnPropertyChanged(nameof(this.OverlayImageVM));
			}
		}

		public Marker OverlayMarker
		{
			get
			{
				return this.overlayMarker;
			}

			set
			{
				if (object.Equals(this.overlayMarker, value))
				{
					return;
				}

				this.overlayMarker = value;
				this.OnPropertyChanged(nameof(this.OverlayMarker));
			}
		}

		public float MaxScale
		{
			get { return this.maxScale; }

			set
			{
				if (this.maxScale == value)
				{
					return;
				}

				this.maxScale = value;
				this.OnPropertyChanged(nameof(this.MaxScale));
			}
		}

		public float MinScale
		{
			get { return this.minScale; }

			set
			{
				if (this.minScale == value)
				{
					return;
				}

				this.minScale = value;
				this.OnPropertyChanged(nameof(this.MinScale));
			}
		}

		public float MaxAngle
		{
			get { return this.maxAngle; }

			set
			{
				if (this.maxAngle == value)
				{
					return;
				}

				this.maxAngle = value;
				this.OnPropertyChanged(nameof(this.MaxAngle));
			}
		}

		public float MinAngle
		{
			get { return this.minAngle; }

			set
			{
				if (this.minAngle == value)
				{
					return;
				}

				this.minAngle = value;
				this.OnPropertyChanged(nameof(this.MinAngle));
			}
		}

		public event EventHandler<bool> BorderChanged;

		public event EventHandler<ImageViewModel> OverlayImageAdded;

		/// <summary>
		/// Starts true. MoveOverlayImage copies this flag into IsBorderVisible, so moving an
		/// overlay shows the border only while moving is allowed.
		/// </summary>
		private bool canMoveImage = true;

		public bool CanMoveImage
		{
			get { return this.canMoveImage; }

			set
			{
				if (this.canMoveImage == value)
				{
					return;
				}

				this.canMoveImage = value;
				this.OnPropertyChanged(nameof(this.CanMoveImage));
			}
		}

		private bool _isBorderVisible;

		public bool IsBorderVisible
		{
			get { return this._isBorderVisible; }

			set
			{
				if (this._isBorderVisible == value)
				{
					return;
				}

				this._isBorderVisible = value;
				this.OnPropertyChanged(nameof(this.IsBorderVisible));
				// BorderChanged fires after PropertyChanged and carries the new value.
				this.BorderChanged?.Invoke(this, value);
			}
		}

		public bool IsBusy
		{
			get { return this._isBusy; }
			set
			{
				if (this._isBusy == value)
				{
					return;
				}

				SetProperty(ref this._isBusy, value);
			}
		}

		private bool savedPreviously;
		private ImageViewModel backgroundImageVM;
		private ImageViewModel overlayImageVM;
		private Marker overlayMarker;
		private float maxScale;
		private float minScale;
		private float maxAngle;
		private float minAngle;
		private bool _isBusy;
		/// <summary>
		/// Nothing in this class assigns this field, so a derived class must set it before
		/// OpenGalleryAnalitics is called.
		/// </summary>
		protected IAnalyticsService _analyticsService;

		public bool SavedPreviously
		{
			get { return this.savedPreviously; }
			set
			{
				if (this.savedPreviously == value)
				{
					return;
				}

				this.savedPreviously = value;
				this.OnPropertyChanged(nameof(this.SavedPreviously));
			}
		}

		//Borders computing
		private float GetMinX(ImageViewModel overlayImage)
		{
			// The overloads without a start position measure from BackgroundImageVM, so it must be
			// non-null before any move.
			return this.GetMinX(this.BackgroundImageVM.X, overlayImage);
		}

		private float GetMinX(float startX, ImageViewModel overlayImage)
		{
			// This simplifies to startX - DisplayWidth/2 - 0.25 * Scale * RombWith. For example,
			// with startX 0, DisplayWidth 100, Scale 1 and RombWith 100, the result is (100 - 100
			// - 150) / 2 = -75.
			return (startX
			        + ((overlayImage.Scale * overlayImage.RombWith - overlayImage.DisplayWidth - 1.5f * overlayImage.Scale * overlayImage.RombWith)
			           / 2));
		}

		private float GetMinY(ImageViewModel overlayImage)
		{
			return this.GetMinY(this.BackgroundImageVM.Y, overlayImage);
		}

		private float GetMinY(float startY, ImageViewModel overlayImage)
		{
			// This is the same rule on the vertical axis, using DisplayHeight and RombHeight in
			// place of the width values.
			return (startY
			        + ((overlayImage.Scale * overlayImage.RombHeight - overlayImage.DisplayHeight
			            - 1.5f * overlayImage.Scale * overlayImage.RombHeight) / 2));
		}

		private float GetMaxX(ImageViewModel overlayImage)
		{
			return this.GetMaxX(this.BackgroundImageVM.X, this.BackgroundImageVM.DisplayWidth, overlayImage);
		}

		private float GetMaxX(float startX, float width, ImageViewModel overlayImage)
		{
			// This equals startX + width - DisplayWidth/2 + 0.25 * Scale * RombWith. For example,
			// with a background at X 0 and width 400, and an overlay with DisplayWidth 100, Scale
			// 1 and RombWith 100, the result is 400 - (100 - 50) / 2 = 375. Together with the -75
			// minimum above, X then stays within [-75, 375].
			return (startX
			        + (width - (overlayImage.DisplayWidth - 0.5f * overlayImage.Scale * overlayImage.RombWith) / 2));
		}

		private float GetMaxY(ImageViewModel overlayImage)
		{
			return this.GetMaxY(this.BackgroundImageVM.Y, this.BackgroundImageVM.DisplayHeight, overlayImage);
		}

		private float GetMaxY(float startY, float height, ImageViewModel overlayImage)
		{
			return (startY
			        + (height - (overlayImage.DisplayHeight - 0.5f * overlayImage.Scale * overlayImage.RombHeight) / 2));
		}

		protected void MoveMarker(ImageViewModel overlayImage)
		{
			// Publishes the marker the overlay returns for its position. Because Marker compares
			// by reference, PropertyChanged fires only if a different object comes back.
			var marker = overlayImage.MoveMarkers();
			this.OverlayMarker = marker;
		}

		public void MoveMarker()
		{
			this.MoveMarker(this.OverlayImageVM);
		}

		public virtual void TranslateOverlayImage(float totalX, float totalY)
		{
			this.TranslateOverlayImage(this.OverlayImageVM, totalX, totalY);
		}

		public void TranslateOverlayImage(ImageViewModel overlay, float totalX, float totalY)
		{
			// Transform rotates and scales the delta by the overlay's Angle and Scale. For
			// example, with Angle 90 and Scale 1, a delta of (10, 0) becomes about (0, 10).
			var newCoord = overlay.Transform(totalX, totalY);

			// Max followed by Min clamps the position into [GetMinX, GetMaxX]. If the two bounds
			// cross, the maximum wins because Min is applied last.
			overlay.X = Math.Min(Math.Max(this.GetMinX(overlay), overlay.X + newCoord.Item1), this.GetMaxX(overlay));
			overlay.Y = Math.Min(Math.Max(this.GetMinY(overlay), overlay.Y + newCoord.Item2), this.GetMaxY(overlay));

			// The marker is refreshed only after both clamped coordinates are set, so it follows
			// the final position.
			this.MoveMarker(overlay);
		}

		public void MoveOverlayImage(float x, float y)
		{
			this.MoveOverlayImage(this.OverlayImageVM, x, y);
			this.IsBorderVisible = this.CanMoveImage;
		}

		public void MoveOverlayImage(ImageViewModel overlay, float x, float y)
		{
			// Unlike TranslateOverlayImage, x and y are an absolute target rather than a delta,
			// and they are only clamped.
			overlay.X = Math.Min(Math.Max(this.GetMinX(overlay), x), this.GetMaxX(overlay));
			overlay.Y = Math.Min(Math.Max(this.GetMinY(overlay), y), this.GetMaxY(overlay));
			this.MoveMarker(overlay);
			this.IsBorderVisible = this.CanMoveImage;
		}

		public void OpenGalleryAnalitics()
		{
			_analyticsService.TrackEvent(new AnalyticsEventModel(AnalyticsEventEnum.OpenGallery, null, null));
		}

		protected virtual void OnOverlayImageAdded(ImageViewModel e)
		{
			OverlayImageAdded?.Invoke(this, e);
		}
	}
}
