/*
 * Contract every view model meets: change notification, a title, a hook called when its page
 * appears, and a generic state action limited to view model types.
 */
using System;
using System.ComponentModel;

namespace MemeCreator.ViewModels
{
    public interface IViewModel : INotifyPropertyChanged
    {
        string Title { get; set; }

        void SetState<T>(Action<T> action) where T:class,IViewModel;

        void OnAppearing();
    }
}
