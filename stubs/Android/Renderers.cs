// Stand-in for Xamarin.Forms.Platform.Android (the Android renderer of Xamarin.Forms): the activity that loads the
// app, the renderer bases the app derives from, the image source handlers and the host (Platform) that, whenever a
// page is shown or pushed or a view added, creates the renderer registered with [assembly: ExportRenderer] for each
// element and calls its element-changed path, as Android would. Nothing is drawn: pages are laid out on the screen.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Xamarin.Forms.Internals;
using AView = Android.Views.View;
using FormsApplication = Xamarin.Forms.Application;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        protected void LoadApplication(FormsApplication application)
        {
            FormsApplication.Current = application;
            Platform.Show(application.MainPage);
        }

        /// <summary>The back key goes to the page first; the activity finishes when no page handles it.</summary>
        public override void OnBackPressed()
        {
            if (FormsApplication.Current?.MainPage?.SendBackButtonPressed() != true)
                base.OnBackPressed();
        }
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public interface IVisualElementRenderer : IRegisterable
    {
        VisualElement Element { get; }

        void SetElement(VisualElement element);
    }

    public class VisualElementRenderer<TElement> : global::Android.Views.ViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        public VisualElementRenderer() : base(Forms.Context)
        {
        }

        public TElement Element { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        /// <summary>
        /// Only swaps the property-changed handler and raises OnElementChanged; the Xamarin.Forms
        /// renderer also creates renderers for the element's children, which Platform.Attach does
        /// here for every descendant instead.
        /// </summary>
        public void SetElement(VisualElement element)
        {
            var oldElement = Element;
            if (oldElement != null)
                oldElement.PropertyChanged -= OnElementPropertyChanged;
            Element = (TElement)element;
            Element.PropertyChanged += OnElementPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<TElement>(oldElement, Element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
    }

    public class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control)
        {
            if (Control != null)
                RemoveView(Control);
            Control = control;
            AddView(control);
        }
    }

    public class FormsEditText : global::Android.Widget.EditText
    {
        public FormsEditText(Context context) : base(context)
        {
        }
    }

    public class EntryRenderer : ViewRenderer<Entry, FormsEditText>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            if (Control == null)
                SetNativeControl(new FormsEditText(Context));
        }
    }

    public class ViewCellRenderer : IRegisterable
    {
        public AView GetCell(Cell item, AView convertView, global::Android.Views.ViewGroup parent, Context context)
        {
            return GetCellCore(item, convertView, parent, context);
        }

        protected virtual AView GetCellCore(Cell item, AView convertView, global::Android.Views.ViewGroup parent, Context context)
        {
            // Returns an empty view group, where Xamarin.Forms puts the rendered View of the cell
            // inside the returned view; here Platform.AttachCells attaches those views separately.
            return new global::Android.Views.ViewGroup(context);
        }
    }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color self)
        {
            int Channel(double value) => (int)Math.Round(255 * Math.Clamp(value, 0, 1));
            return new global::Android.Graphics.Color(Channel(self.R), Channel(self.G), Channel(self.B), Channel(self.A));
        }
    }

    public interface IImageSourceHandler : IRegisterable
    {
        Task<Bitmap> LoadImageAsync(ImageSource imagesource, Context context, CancellationToken cancelationToken = default(CancellationToken));
    }

    /// <summary>A file by its path, or a drawable by its name.</summary>
    public sealed class FileImageSourceHandler : IImageSourceHandler
    {
        public Task<Bitmap> LoadImageAsync(ImageSource imagesource, Context context, CancellationToken cancelationToken = default(CancellationToken))
        {
            var file = ((FileImageSource)imagesource).File;
            return Task.FromResult(BitmapFactory.DecodeFile(File.Exists(file) ? file : global::Android.Content.Res.Resources.DrawablePath(file)));
        }
    }

    public sealed class StreamImagesourceHandler : IImageSourceHandler
    {
        public async Task<Bitmap> LoadImageAsync(ImageSource imagesource, Context context, CancellationToken cancelationToken = default(CancellationToken))
        {
            using (var stream = await ((StreamImageSource)imagesource).Stream(cancelationToken))
                return stream == null ? null : await BitmapFactory.DecodeStreamAsync(stream);
        }
    }

    public sealed class ImageLoaderSourceHandler : IImageSourceHandler
    {
        public async Task<Bitmap> LoadImageAsync(ImageSource imagesource, Context context, CancellationToken cancelationToken = default(CancellationToken))
        {
            // Downloads afresh on every call and lets network and HTTP errors throw, where
            // Xamarin.Forms loads through UriImageSource, which can cache the image and gives null
            // when loading fails.
            using (var client = new HttpClient())
            {
                var data = await client.GetByteArrayAsync(((UriImageSource)imagesource).Uri, cancelationToken);
                return BitmapFactory.DecodeByteArray(data, 0, data.Length);
            }
        }
    }

    /// <summary>The host of the renderers: one per element that has a registered renderer, while it is on screen.</summary>
    public static class Platform
    {
        /// <summary>The screen in layout units.</summary>
        private static readonly Rectangle Screen = new Rectangle(0, 0, 360, 640);

        private static readonly Dictionary<BindableObject, object> Renderers = new Dictionary<BindableObject, object>();

        public static IVisualElementRenderer GetRenderer(VisualElement element)
        {
            return Renderers.TryGetValue(element, out var renderer) ? renderer as IVisualElementRenderer : null;
        }

        /// <summary>Shows the page full screen; views added or pages pushed later get their renderers as they come.</summary>
        internal static void Show(Page page)
        {
            page.DescendantAdded += (sender, e) => Attach(e.Element);
            page.DescendantRemoved += (sender, e) => Detach(e.Element);
            if (page is NavigationPage navigation)
            {
                navigation.Pushed += (sender, e) => Appear(navigation, e.Page, navigation.Pages.Reverse().Skip(1).FirstOrDefault());
                navigation.Popped += (sender, e) => Appear(navigation, navigation.CurrentPage, e.Page);
                navigation.PoppedToRoot += (sender, e) => Appear(navigation, navigation.CurrentPage, null);
                ((INavigationPageController)navigation).PushRequested += Transition;
                ((INavigationPageController)navigation).PopRequested += Transition;
                ((INavigationPageController)navigation).PopToRootRequested += Transition;
            }
            Attach(page);
            foreach (var element in page.Descendants())
                Attach(element);
            // Every page is laid out on the fixed 360 by 640 screen, where Android sizes it to the
            // device's display.
            page.Layout(Screen);
            page.SendAppearing();
        }

        /// <summary>A page's transition completes after the current message on the main thread, as on a device.</summary>
        private static void Transition(object sender, NavigationRequestedEventArgs e)
        {
            var done = new TaskCompletionSource<bool>();
            // Completes after one posted message whether or not e.Animated is set, where on a
            // device the task ends when the transition animation does.
            global::Android.OS.Looper.MainLooper.Post(() => done.SetResult(true));
            e.Task = done.Task;
        }

        private static void Appear(NavigationPage navigation, Page shown, Page hidden)
        {
            hidden?.SendDisappearing();
            navigation.ForceLayout();
            shown.ForceLayout();
            foreach (var layout in shown.Descendants().OfType<Layout>())
                layout.ForceLayout();
            shown.SendAppearing();
        }

        private static void Attach(Element element)
        {
            if (Renderers.ContainsKey(element))
                return;
            if (element is VisualElement visual)
                visual.IsPlatformEnabled = true;
            if (element is ListView list)
            {
                var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                var native = new global::Android.Widget.ListView(Forms.Context);
                ((INotifyCollectionChanged)cells).CollectionChanged += (sender, e) => AttachCells(cells, native);
                AttachCells(cells, native);
            }
            var type = Registrar.Registered.GetHandlerTypeForObject(element);
            if (type == null || !typeof(IVisualElementRenderer).IsAssignableFrom(type))
                return;
            var renderer = (IVisualElementRenderer)Activator.CreateInstance(type);
            Renderers[element] = renderer;
            renderer.SetElement((VisualElement)element);
            ((AView)renderer).DispatchAttachedToWindow();
        }

        /// <summary>The list shows each cell through the cell renderer, then the cell's views.</summary>
        private static void AttachCells(IEnumerable<Cell> cells, global::Android.Widget.ListView native)
        {
            foreach (var cell in cells.Where(c => !Renderers.ContainsKey(c)).ToList())
            {
                var type = Registrar.Registered.GetHandlerTypeForObject(cell);
                var renderer = type == null ? null : (ViewCellRenderer)Activator.CreateInstance(type);
                Renderers[cell] = renderer;
                // No convertView is ever passed and every cell is built up front, where an Android
                // ListView asks only for the visible rows and reuses views that scroll off.
                renderer?.GetCell(cell, null, native, Forms.Context);
                var view = (cell as ViewCell)?.View;
                if (view == null)
                    continue;
                Attach(view);
                foreach (var element in view.Descendants())
                    Attach(element);
            }
        }

        private static void Detach(Element element)
        {
            if (!Renderers.Remove(element, out var renderer))
                return;
            (renderer as AView)?.DispatchDetachedFromWindow();
            (renderer as IDisposable)?.Dispose();
        }
    }
}
