/*
 * Static slot that lets any code reach the single main view model once something assigns it.
 */
using MemeCreator.ViewModels;

namespace MemeCreator.Helpers
{
    public static class ViewModelHolder
    {
        public static MainViewModel MainVm { get; set; }
    }
}
