/*
 * Drives the Android app end to end with xUnit: each test's constructor launches MainActivity
 * through ActivityThread and waits for the set list, then the test taps, pans, pinches, clicks or
 * sends touch events and asserts on view models, pages or centre pixels. Page reads and actions go
 * through ActivityThread.Run, and waits go through ActivityThread.WaitFor, which polls the static
 * helpers Current, Items and Find. OpenCamera is the shared path into the camera page. Dispose
 * fails a test if ActivityThread recorded crashes. Parallel runs are disabled because the tests
 * share process-wide state such as HOME, the crash list and CommonHelper.FrontCamera.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using MemeCreator.Droid;
using MemeCreator.Droid.CustomRenders;
using MemeCreator.Helpers;
using MemeCreator.Models;
using MemeCreator.ViewModels;
using MemeCreator.Views;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using Image = Xamarin.Forms.Image;
using MotionEvent = Android.Views.MotionEvent;
using MotionEventActions = Android.Views.MotionEventActions;
using Point = Xamarin.Forms.Point;
using View = Xamarin.Forms.View;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MemeCreator.Droid.Tests
{
    /// <summary>Each job as a user does it: the app started by the launcher, driven through its pages.</summary>
    public class JobTests : IDisposable
    {
        /// <summary>
        /// The colour expected at the centre of the hats_001 sticker picture once it is loaded on
        /// the camera page.
        /// </summary>
        internal static readonly Rgba32 HatsColour = new Rgba32(120, 60, 20);
        private readonly MainActivity _activity;

        /// <summary>
        /// Runs once for the class, not per test, so pictures saved into this home by SavePicture
        /// stay there for the later tests.
        /// </summary>
        static JobTests()
        {
            // the app's database and the device's external storage live under this home
            var home = Directory.CreateTempSubdirectory("droid-home").FullName;
            Environment.SetEnvironmentVariable("HOME", home);
        }

        public JobTests()
        {
            // Launch returns the started activity, which the tests use for back presses and the
            // IsFinishing checks.
            _activity = (MainActivity)ActivityThread.Launch(typeof(MainActivity).Assembly);
            // The set list must show its eight items before any test acts; Assert.True fails the
            // construction if WaitFor gives false.
            Assert.True(ActivityThread.WaitFor(() => Items().Length == 8));
        }

        /// <summary>Nothing the app did on its main thread may have thrown.</summary>
        public void Dispose()
        {
            // The crash list is copied and cleared before asserting, so a failing test does not
            // leave its crashes for the next one.
            var crashes = ActivityThread.Run(() => ActivityThread.Crashes.ToArray());
            ActivityThread.Run(() => ActivityThread.Crashes.Clear());
            Assert.Empty(crashes);
        }

        [Fact]
        public void SetListShowsTheEightSets()
        {
            // Each set name gets "_cover" appended, e.g. "hats" becomes "hats_cover"; Assert.Equal
            // compares the sequences in order.
            var covers = new[] { "accessoires", "glasses", "halloween", "hats", "littlemonsters", "smiles", "watercolor", "newyear" }
                .Select(set => set + "_cover");
            // The cast assumes every Image on the list shows a FileImageSource.
            Assert.Equal(covers, ActivityThread.Run(() => Elements(Current()).OfType<Image>().Select(image => ((FileImageSource)image.Source).File).ToList()));
        }

        [Fact]
        public void SetOpensAndBackReturns()
        {
            Tap("hats_cover");
            // The hats set has 37 items, and "hats_001" comes first.
            Assert.True(ActivityThread.WaitFor(() => Items().Length == 37 && Items()[0].ImageUrl == "hats_001"));

            // Back from a set returns to the eight-item list and leaves the activity running.
            ActivityThread.Run(() => _activity.OnBackPressed());
            Assert.True(ActivityThread.WaitFor(() => Items().Length == 8));
            Assert.False(_activity.IsFinishing);

            OpenCamera();
            ActivityThread.Run(() => _activity.OnBackPressed());
            // Back from the camera returns to the set page, which is also a NewMainPage; WaitIdle
            // lets pending work finish before IsFinishing is checked.
            Assert.True(ActivityThread.WaitFor(() => Current() is NewMainPage));
            ActivityThread.WaitIdle();
            Assert.False(_activity.IsFinishing);
            Assert.True(ActivityThread.Run(() => Current() is NewMainPage && Items().Length == 37));
        }

        [Fact]
        public void StickerOpensTheCameraWithIt()
        {
            var page = OpenCamera();
            Assert.Equal(HatsColour, Pixel(ActivityThread.Run(() => page._viewModel.OverlayImageVM.ImageSource)));
            // The camera preview is expected to report two cameras.
            Assert.Equal(2, ActivityThread.Run(() => Find<CameraPreview>(page).NumberOfCameras));
        }

        [Fact]
        public void StickerMovesWithOneFinger()
        {
            var page = OpenCamera();
            var overlay = page._viewModel.OverlayImageVM;
            // A pan of (20, 30) moves the sticker by the same amounts, e.g. (10, 10) becomes (30,
            // 40).
            var (x, y) = ActivityThread.Run(() => (overlay.X, overlay.Y));
            Pan(StickerImage(page), 20, 30);
            Assert.Equal((x + 20, y + 30), ActivityThread.Run(() => (overlay.X, overlay.Y)));
        }

        [Fact]
        public void StickerScalesWithAPinch()
        {
            var page = OpenCamera();
            ActivityThread.Run(() =>
            {
                // The recognizer is cast to its controller interface so pinch events can be sent
                // without a real touch; Single requires exactly one pinch recognizer.
                var pinch = (IPinchGestureController)StickerImage(page).GestureRecognizers.OfType<PinchGestureRecognizer>().Single();
                pinch.SendPinchStarted(StickerImage(page), Point.Zero);
                pinch.SendPinch(StickerImage(page), 1.5, Point.Zero);
                pinch.SendPinchEnded(StickerImage(page));
            });
            Assert.Equal(1.5f, ActivityThread.Run(() => page._viewModel.OverlayImageVM.Scale));
        }

        [Fact]
        public void StickerTurnsByTheCornerHandle()
        {
            var page = OpenCamera();
            // The corner handle is the only image that has a pan recognizer and no Source.
            var marker = ActivityThread.Run(() => Find<Image>(page, image => image.GestureRecognizers.OfType<PanGestureRecognizer>().Any() && image.Source == null));
            var angle = ActivityThread.Run(() => page._viewModel.OverlayImageVM.Angle);
            Pan(marker, -40, 40);
            // Only a change of angle is checked, not its size.
            Assert.NotEqual(angle, ActivityThread.Run(() => page._viewModel.OverlayImageVM.Angle));
        }

        [Fact]
        public void StickerTurnsWithTwoFingers()
        {
            var page = OpenCamera();
            var overlay = page._viewModel.OverlayImageVM;
            var angle = ActivityThread.Run(() => overlay.Angle);
            ActivityThread.Run(() =>
            {
                // The native control of the gesture view's renderer receives raw MotionEvents.
                // Fingers start at (100,100) and (100,200), a vector of (0,100). The second finger
                // then moves to (150,186.6025), a vector of (50,86.6025), which is the first
                // vector turned 30 degrees since sin 30 = 0.5 and cos 30 ≈ 0.866.
                var gestureView = ((GestureViewRenderer)Platform.GetRenderer(page.FindByName<FormsGestureView>("StackLayoutWrapper"))).Control;
                // the second finger turns 30 degrees round the first
                gestureView.OnTouchEvent(new MotionEvent(MotionEventActions.Down, 0, 100, 100));
                gestureView.OnTouchEvent(new MotionEvent(MotionEventActions.PointerDown, 1, 100, 100, 100, 200));
                gestureView.OnTouchEvent(new MotionEvent(MotionEventActions.Move, 0, 100, 100, 150, 186.6025f));
                gestureView.OnTouchEvent(new MotionEvent(MotionEventActions.PointerUp, 1, 100, 100, 150, 186.6025f));
            });
            // The angle must drop by 30, compared to three decimal places.
            Assert.Equal(angle - 30, ActivityThread.Run(() => overlay.Angle), 3);
        }

        [Fact]
        public void TurningTheDeviceReorientsTheButtons()
        {
            var page = OpenCamera();
            // A 90-degree turn of the device rotates the gallery button and the sticker both by
            // -90.
            ActivityThread.TurnDevice(90);
            Assert.Equal(-90, ActivityThread.Run(() => page.FindByName<Button>("GotoGalleryButton").Rotation));
            Assert.Equal(-90, ActivityThread.Run(() => page._viewModel.OverlayImageVM.Angle));
        }

        [Fact]
        public void CameraSwaps()
        {
            var page = OpenCamera();
            // The front camera index starts at 1 and becomes 0 after the swap button is pressed.
            Assert.Equal(1, CommonHelper.FrontCamera);
            ActivityThread.Run(() => Click(page.FindByName<Button>("ChangeCameraButton")));
            Assert.Equal(0, CommonHelper.FrontCamera);
        }

        [Fact]
        public void PhotoTakenOpensTheResultPage()
        {
            var page = OpenCamera();
            // The shoot control is a Label with a tap recognizer, not a Button.
            ActivityThread.Run(() => Tapped(page.FindByName<Label>("ShootButton")));
            var result = WaitForResultPage();
            Assert.Equal(new Rgba32(255, 255, 255), Pixel(ActivityThread.Run(() => result._viewModel.BackgroundImageVM.ImageSource)));
        }

        [Fact]
        public void GalleryPictureBecomesTheBackground()
        {
            var page = OpenCamera();
            // The picture is saved before the gallery is opened so that the gallery offers it.
            SavePicture(new Rgba32(0, 0, 255));
            ActivityThread.Run(() => Click(page.FindByName<Button>("GotoGalleryButton")));
            var result = WaitForResultPage();
            Assert.Equal(new Rgba32(0, 0, 255), Pixel(ActivityThread.Run(() => result._viewModel.BackgroundImageVM.ImageSource)));
        }

        [Fact]
        public void GalleryPictureBecomesTheSticker()
        {
            SavePicture(new Rgba32(0, 255, 0));
            // The set list's "Gallery" button adds a picture as the sticker instead of the
            // background.
            ActivityThread.Run(() => Click(Find<Button>(Current(), button => button.Text == "Gallery")));
            var page = WaitForCamera();
            Assert.Equal(new Rgba32(0, 255, 0), Pixel(ActivityThread.Run(() => page._viewModel.OverlayImageVM.ImageSource)));
        }

        internal static Page Current()
        {
            // The app's main page is assumed to be a NavigationPage; its top page is the current
            // one.
            return ActivityThread.Run(() => ((NavigationPage)Xamarin.Forms.Application.Current.MainPage).CurrentPage);
        }

        internal static MemeItem[] Items()
        {
            // Gives an empty array while the current page has no MainViewModel or no Images, so
            // WaitFor can poll during page changes without throwing.
            return ActivityThread.Run(() => (Current().BindingContext as MainViewModel)?.Images?.ToArray() ?? new MemeItem[0]);
        }

        /// <summary>Taps the list's image of the item, once the list shows it.</summary>
        internal static void Tap(string imageUrl)
        {
            Assert.True(ActivityThread.WaitFor(() => Find<Image>(Current(), image => (image.Source as FileImageSource)?.File == imageUrl) != null));
            // The image is searched for again inside Run, after the wait confirmed that it exists.
            ActivityThread.Run(() => Tapped(Find<Image>(Current(), image => (image.Source as FileImageSource)?.File == imageUrl)));
        }

        internal static CameraMergePage OpenCamera()
        {
            Tap("hats_cover");
            Assert.True(ActivityThread.WaitFor(() => Items().Length == 37));
            Tap("hats_001");
            return WaitForCamera();
        }

        private static CameraMergePage WaitForCamera()
        {
            // The camera page counts as ready only once the sticker picture is set and the swap
            // button is visible.
            Assert.True(ActivityThread.WaitFor(() => (Current() as CameraMergePage)?._viewModel.OverlayImageVM?.ImageSource != null));
            var page = (CameraMergePage)Current();
            Assert.True(ActivityThread.WaitFor(() => page.FindByName<Button>("ChangeCameraButton").IsVisible));
            return page;
        }

        internal static MergeImagePage WaitForResultPage()
        {
            // The result page counts as ready once its background is set and it holds exactly one
            // overlay.
            Assert.True(ActivityThread.WaitFor(() => (Current() as MergeImagePage)?._viewModel.BackgroundImageVM?.ImageSource != null
                                                     && ((MergeImagePage)Current())._viewModel.OverlayImagesVM.Count == 1));
            return (MergeImagePage)Current();
        }

        private static Image StickerImage(Page page)
        {
            // The sticker is identified as the image that carries a pinch recognizer.
            return Find<Image>(page, image => image.GestureRecognizers.OfType<PinchGestureRecognizer>().Any());
        }

        private static void Pan(View view, double totalX, double totalY)
        {
            ActivityThread.Run(() =>
            {
                // The pan is sent as start, one update with the total offset, then completion, all
                // with gesture id 1.
                var pan = (IPanGestureController)view.GestureRecognizers.OfType<PanGestureRecognizer>().Single();
                pan.SendPanStarted(view, 1);
                pan.SendPan(view, totalX, totalY, 1);
                pan.SendPanCompleted(view, 1);
            });
        }

        internal static void Tapped(View view)
        {
            // Single throws unless the view has exactly one tap recognizer.
            view.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(view);
        }

        internal static void Click(Button button)
        {
            ((IButtonController)button).SendClicked();
        }

        /// <summary>The elements of the page and of the rows of its lists.</summary>
        private static IEnumerable<Element> Elements(Element root)
        {
            // Descendants do not reach list rows, so each ListView's templated ViewCells add their
            // view and that view's descendants.
            return root.Descendants().Concat(root.Descendants().OfType<ListView>()
                .SelectMany(list => ((ITemplatedItemsView<Cell>)list).TemplatedItems.OfType<ViewCell>())
                .SelectMany(cell => cell.View.Descendants().Prepend(cell.View)));
        }

        internal static T Find<T>(Element root, Func<T, bool> match = null) where T : Element
        {
            // A null match accepts every element; the result is null when nothing fits.
            return Elements(root).OfType<T>().FirstOrDefault(element => match == null || match(element));
        }

        private static Rgba32 Pixel(ImageSource picture)
        {
            // The stream is awaited synchronously; the centre of a 200×100 picture is (100, 50).
            using (var stream = ((StreamImageSource)picture).Stream(CancellationToken.None).Result)
            using (var image = SixLabors.ImageSharp.Image.Load<Rgba32>(stream))
                return image[image.Width / 2, image.Height / 2];
        }

        /// <summary>A new picture in the device's Pictures folder, the one the gallery gives.</summary>
        private static void SavePicture(Rgba32 colour)
        {
            // Each picture is a 200×100 plain colour under a new GUID name, so earlier pictures
            // are never overwritten.
            var pictures = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures).AbsolutePath;
            using (var image = new Image<Rgba32>(200, 100, colour))
                image.SaveAsPng(Path.Combine(pictures, Guid.NewGuid().ToString("N") + ".png"));
        }
    }
}
