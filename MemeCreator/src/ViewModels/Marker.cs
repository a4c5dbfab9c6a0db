/*
 * Holds a marker's X and Y position and whether it is visible, raising PropertyChanged with the
 * property name whenever one of them changes.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using MemeCreator.Annotations;

namespace MemeCreator.ViewModels
{
	public class Marker : INotifyPropertyChanged
	{
		private float _x;
		private float _y;

		/// <summary>
		/// Keeps the event's delegate field out of serialization, so serializing a Marker does not
		/// also try to serialize its subscribers.
		/// </summary>
		[field: System.NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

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
				OnPropertyChanged(nameof(this.X));
			}
		}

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
				OnPropertyChanged(nameof(this.Y));
			}
		}

		/// <summary>
		/// Markers start out visible.
		/// </summary>
		private bool _istVisible = true;

		public bool IsVisible
		{
			get { return this._istVisible; }

			set
			{
				if (this._istVisible == value)
				{
					return;
				}

				this._istVisible = value;
				OnPropertyChanged(nameof(this.IsVisible));
			}
		}

		public virtual void OnPropertyChanged(string propertyName)
		{
			var handler = this.PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
