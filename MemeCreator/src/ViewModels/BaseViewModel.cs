/*
 * Base for view models. It supplies a Title property and a SetState helper that runs an action
 * against this instance cast to a derived type. It also provides a SetProperty/OnPropertyChanged
 * pair that raises PropertyChanged only when a value really changes.
 */
using FFImageLoading.Forms;
using MemeCreator.Annotations;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using MemeCreator.Helpers;
using MemeCreator.Models;
using RALLENIX.DTO;
using XLabs.Ioc;
using XLabs.Platform.Device;

namespace MemeCreator.ViewModels
{
	public abstract class BaseViewModel : IViewModel, INotifyPropertyChanged
	{
		private string _title;

		public string Title
		{
			get { return this._title; }

			set
			{
				if (string.Equals(this._title, value, StringComparison.Ordinal))
				{
					return;
				}

				SetProperty(ref this._title, value);
			}
		}

		public void SetState<T>(Action<T> action) where T : class, IViewModel
		{
			// The as cast yields null when this instance is not a T, so in that case the action
			// receives null.
			action.Invoke(this as T);
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public virtual void OnAppearing() { }
		
		protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
		{
			if (object.Equals(storage, value))
			{
				return false;
			}

			storage = value;
			OnPropertyChanged(propertyName);
			return true;
		}

		protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			var handler = this.PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
