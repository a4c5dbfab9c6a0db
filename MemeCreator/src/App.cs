using MemeCreator.Resources;
using MemeCreator.ViewModels;
using MemeCreator.Views;
using Xamarin.Forms;

namespace MemeCreator
{
    public class App : Application
    {
        public static event System.EventHandler<int> OrientationChanged;

        public App()
        {
            // The root page of your application
            DLToolkit.Forms.Controls.FlowListView.Init();
            MainPage = new NavigationPage(new NewMainPage(1, false));
        }

        protected override void OnStart()
        {
            // Handle when your app starts
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }

        public void InvokeOrientationChanges(int newOrientation)
        {
            OrientationChanged?.Invoke(new object(), newOrientation);
        }
    }
}
