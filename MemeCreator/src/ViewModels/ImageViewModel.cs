/*
 * Models one placed image: its source, position, display size, real size, scale and rotation, with
 * change notification on each property. Setting Angle recomputes the cosine and sine, the rotated
 * bounding box (RombWith, RombHeight) and a 3x3 matrix that combines rotation with Scale. Setting
 * Scale rebuilds only the matrix. Transform applies that matrix to a 2D vector, which turns a pan
 * delta into a move of the rotated image. IsBorderVisible also drives IsCanMove and the visibility
 * of the DeletionMarker.
 */
using System;
using System.ComponentModel;
using FFImageLoading.Forms;
using System.Runtime.CompilerServices;
using MemeCreator.Annotations;
using MemeCreator.Helpers;
using Xamarin.Forms;

namespace MemeCreator.ViewModels
{
	public class ImageViewModel : INotifyPropertyChanged
	{
		private ImageSource _imageSource;

		public ImageSource ImageSource
		{
			get { return this._imageSource; }

			private set
			{
				if (object.Equals(this._imageSource, value))
				{
					return;
				}

				this._imageSource = value;
				this.OnPropertyChanged();
			}
		}

		private Marker _marker;

		public Marker Marker
		{
			get { return this._marker; }

			set
			{
				if (object.Equals(this._marker, value))
				{
					return;
				}

				this._marker = value;
				this.OnPropertyChanged();
			}
		}

		public Marker DeletionMarker { get; } = new Marker();

		/// <summary>
		/// Starts true, so a new image is movable and its deletion marker is visible.
		/// </summary>
		private bool _isBorderVisible = true;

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
				this.OnPropertyChanged(nameof(this.IsCanMove));
				this.OnPropertyChanged();
				this.DeletionMarker.IsVisible = value;
			}
		}

		public bool IsCanMove => this.IsBorderVisible;

		private byte[] _source;

		public byte[] Source
		{
			get { return this._source; }

			set
			{
				// object.Equals compares arrays by reference, so a new array with the same bytes
				// still counts as a change.
				if (object.Equals(this._source, value))
				{
					return;
				}

				this._source = value;
				this.OnPropertyChanged();
			}
		}

		private float _x;

		public float X
		{
			get { return this._x; }
			set
			{
				if (this._x == value)
				{
					return;
				}

				this._x = value;
				this.OnPropertyChanged();
			}
		}

		private float _y;

		public float Y
		{
			get { return this._y; }
			set
			{
				if (this._y == value)
				{
					return;
				}

				this._y = value;
				this.OnPropertyChanged();
			}
		}

		private float _rombWidth;

		public float RombWith
		{
			get { return this._rombWidth; }
			set
			{
				if (this._rombWidth == value)
				{
					return;
				}

				this._rombWidth = value;
				this.OnPropertyChanged();
			}
		}

		private float _rombHeight;

		public float RombHeight
		{
			get { return this._rombHeight; }
			set
			{
				if (this._rombHeight == value)
				{
					return;
				}

				this._rombHeight = value;
				this.OnPropertyChanged();
			}
		}

		public event EventHandler<float> AngleChanged;

		private float _angle;

		public float Angle
		{
			get { return this._angle; }
			set
			{
				if (this._angle == value)
				{
					return;
				}

				this._angle = value;
				this.OnPropertyChanged();
				// Notification happens first, then the dependent values are rebuilt, and only
				// after that does AngleChanged fire. As a result, its handlers see the cosine,
				// sine, bounding box and matrix already updated.
				ChangeAngleDependendentValues();
				this.AngleChanged?.Invoke(this, this._angle);
			}
		}

		private void ChangeAngleDependendentValues()
		{
			var angleRad = this._angle * Math.PI / 180;
			this.CosAngle = Math.Cos(angleRad);
			this.SinAngle = Math.Sin(angleRad);
			// This is the width of the rotated rectangle's bounding box. Because Cos(π/2 - a)
			// equals Sin(a), it reduces to |W cos a| + |H sin a|. For example, with DisplayWidth
			// 100, DisplayHeight 50 and Angle 90, RombWith is 0 + 50 = 50 and RombHeight is 100 +
			// 0 = 100. Scale is not included here; callers multiply by it.
			RombWith = (float)(Math.Abs(DisplayWidth * CosAngle) + Math.Abs(DisplayHeight * Math.Cos(Math.PI/2 - angleRad)));
			RombHeight = (float) (DisplayWidth * Math.Abs(SinAngle) + Math.Abs(DisplayHeight * Math.Sin(Math.PI/2 - angleRad)));
			RecalcTransformMatrix();
		}

		private void RecalcTransformMatrix()
		{
			// Builds a rotation by Angle, scaled by Scale, for a row vector (x, y, 1) multiplied
			// on the left. The translation row stays zero and [2,2] is 1.
			this._transformMatrix[0,0] = CosAngle * Scale;
			this._transformMatrix[0,1] = SinAngle * Scale;
			this._transformMatrix[1, 0] = -SinAngle * Scale;
			this._transformMatrix[1, 1] = CosAngle * Scale;
			this._transformMatrix[2, 2] = 1;
		}

		private double _cosAngle;
		public double CosAngle
		{
			get
			{
				return this._cosAngle;
			}

			private set
			{
				if (this._cosAngle == value)
				{
					return;
				}

				this._cosAngle = value;
				this.OnPropertyChanged();
			}
		}
		private double _sinAngle;

		public double SinAngle
		{
			get
			{
				return this._sinAngle;
			}

			private set
			{
				if (this._sinAngle == value)
				{
					return;
				}

				this._sinAngle = value;
				this.OnPropertyChanged();
			}
		}

		private float _scale;

		public float Scale
		{
			get { return _scale; }
			set
			{
				if (_scale != value)
				{
					_scale = value;
					this.OnPropertyChanged();
					// Only the matrix depends on Scale; RombWith and RombHeight stay unscaled.
					RecalcTransformMatrix();
				}
			}
		}

		private float _displayWidth;

		public float DisplayWidth
		{
			get { return this._displayWidth; }

			private set
			{
				if (this._displayWidth == value)
				{
					return;
				}

				this._displayWidth = value;
				this.OnPropertyChanged();
			}
		}

		private float _displayHeight;

		public float DisplayHeight
		{
			get { return this._displayHeight; }

			private set
			{
				if (this._displayHeight == value)
				{
					return;
				}

				this._displayHeight = value;
				this.OnPropertyChanged();
			}
		}

		private float _realWidth;

		public float RealWidth
		{
			get { return this._realWidth; }
			private set
			{
				if (this._realWidth == value)
				{
					return;
				}

				this._realWidth = value;
				this.OnPropertyChanged();
			}
		}

		private float _realHeight;

		public float RealHeight
		{
			get { return this._realHeight; }
			private set
			{
				if (this._realHeight == value)
				{
					return;
				}

				this._realHeight = value;
				this.OnPropertyChanged();
			}
		}

		private double[,] _transformMatrix = new double[3,3];
		

		public ImageViewModel(float width, float height)
		{
			this.DisplayWidth = width;
			this.DisplayHeight = height;
			// Setting Scale here rebuilds the matrix while CosAngle and SinAngle are still 0,
			// which leaves the rotation part all zeros for now.
			Scale = 1;
			X = 0;
			Y = 0;
			// _angle already holds 0, so this setter returns early. The explicit call below is
			// what sets CosAngle to 1, SinAngle to 0, and computes the bounding box and the
			// matrix.
			Angle = 0;
			ChangeAngleDependendentValues();
		}

		public ImageViewModel(ImageSource source, float width, float height) : this(width, height)
		{
			this.ImageSource = source;
		}

		public void LoadImageSource(ImageSource imageSource, float width, float height, float displayWidth, float displayHeight)
		{
			ImageSource = imageSource;
			this.RealWidth = width;	
			this.RealHeight = height;
			this.DisplayWidth = displayWidth;
			this.DisplayHeight = displayHeight;
			// The display-size setters do not update the bounding box, so it is recomputed here
			// from the new display size.
			this.ChangeAngleDependendentValues();
		}

		public Tuple<float, float> Transform(double x, double y)
		{
			// Only row 2 is filled, holding (x, y, 1). After multiplying, row 2 holds x*cos*Scale
			// - y*sin*Scale and x*sin*Scale + y*cos*Scale.
			var vector = new double[3,3];
			vector[2, 0] = x;
			vector[2, 1] = y;
			vector[2, 2] = 1;
			var newCoord = MultipleMatrix(vector, this._transformMatrix);
			return Tuple.Create((float)newCoord[2,0], (float)newCoord[2, 1]);
		}

		private double[,] MultipleMatrix(double[,] matrA, double[,] matrB)
		{
			double[,] matrRes = new double[matrA.GetLength(0), matrB.GetLength(1)];

			// When the inner sizes differ, the result stays all zeros at the outer size. The two
			// 3x3 matrices used here always match.
			if (matrA.GetLength(1) == matrB.GetLength(0))    // проверка на соответствие
			{
				for (int i = 0; i < matrA.GetLength(0); i++)
				{
					for (int j = 0; j < matrB.GetLength(1); j++)
					{
						matrRes[i, j] = 0;
						for (int k = 0; k < matrA.GetLength(1); k++)
							matrRes[i, j] += matrA[i, k] * matrB[k, j];
					}
				}
			}
			return matrRes;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		[NotifyPropertyChangedInvocator]
		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
