/*
 * Shows the given text as a long-duration Android toast through the application context.
 */
using Android.App;
using Android.Widget;
using MemeCreator.Models;

namespace MemeCreator.Droid.Services
{
    public class ToastService : IToastService
    {
        public void ShowToast(string text)
        {
             Toast.MakeText(Application.Context, text, ToastLength.Long).Show();
        }
    }
}
