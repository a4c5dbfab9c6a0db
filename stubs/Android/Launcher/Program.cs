// Stand-in for Android's home screen: starts the app's main launcher activity and prints what its first screen shows.
// Usage: dotnet run --project stubs/Android/Launcher [-- <app assembly name>]
using System;
using System.Linq;
using System.Reflection;
using Android.App;
using Xamarin.Forms;

namespace Launcher
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var app = Assembly.Load(args.FirstOrDefault() ?? "MemeCreator.Droid");
            ActivityThread.Launch(app);
            // Unlike a device's home screen, which just hands over the screen, this waits for one
            // quiet second on the main thread, prints the first page and exits with 1 if
            // main-thread work threw.
            ActivityThread.WaitIdle(1000);
            ActivityThread.Run(() =>
            {
                var page = Xamarin.Forms.Application.Current.MainPage;
                page = (page as NavigationPage)?.CurrentPage ?? page;
                Console.WriteLine($"Screen: {page.GetType().Name} \"{page.Title}\"");
                Print(page, "  ");
            });
            return ActivityThread.Crashes.Count == 0 ? 0 : 1;
        }

        /// <summary>The visible texts and images, in order; a list shows its rows.</summary>
        private static void Print(Element element, string indent)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            switch (element)
            {
                case Label label when !string.IsNullOrEmpty(label.Text):
                    Console.WriteLine($"{indent}Label \"{label.Text}\"");
                    break;
                case Button button:
                    Console.WriteLine($"{indent}Button \"{button.Text}\"");
                    break;
                case Entry entry:
                    Console.WriteLine($"{indent}Entry \"{entry.Text}\"");
                    break;
                case Image image when image.Source != null:
                    Console.WriteLine($"{indent}{image.GetType().Name} {(image.Source as FileImageSource)?.File ?? (image.Source as UriImageSource)?.Uri.ToString() ?? "(stream)"}");
                    break;
                case ListView list:
                    foreach (var cell in ((ITemplatedItemsView<Cell>)list).TemplatedItems.OfType<ViewCell>())
                        Print(cell.View, indent);
                    return;
            }
            foreach (var child in element.LogicalChildren)
                Print(child, indent);
        }
    }
}
