/*
 * Drives the result page on the Android test harness: every test starts the app through a JobTests
 * instance, opens the camera, taps the shoot button and keeps the result page with its
 * MergeImageViewModel. Most checks save the picture, read the new JPEG back with ImageSharp and
 * compare pixels with a colour tolerance. Others look at the page's children, the started
 * activities or the console output. SavedPicture finds the single JPEG that appears in the
 * Pictures folder, and AddStickers goes through the sticker page's hats set. Dispose hands all
 * cleanup to the JobTests instance.
 */
using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using MemeCreator.Droid.CustomRenders;
using MemeCreator.Helpers;
using MemeCreator.ViewModels;
using MemeCreator.Views;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using static MemeCreator.Droid.Tests.JobTests;
using Image = Xamarin.Forms.Image;

namespace MemeCreator.Droid.Tests
{
    /// <summary>The result page's jobs, from the app's start through a photo taken with the hats sticker on it.</summary>
    public class ResultPageTests : IDisposable
    {
        private static readonly Rgba32 White = new Rgba32(255, 255, 255);
        /// <summary>
        /// A JobTests instance per test; its Dispose is all the cleanup this class does.
        /// </summary>
        private readonly JobTests _app = new JobTests();
        private readonly MergeImagePage _page;
        private readonly MergeImageViewModel _viewModel;

        public ResultPageTests()
        {
            var camera = OpenCamera();
            ActivityThread.Run(() => Tapped(camera.FindByName<Label>("ShootButton")));
            _page = WaitForResultPage();
            // The view model is read through the page's own _viewModel field and cast to
            // MergeImageViewModel.
            _viewModel = (MergeImageViewModel)_page._viewModel;
        }

        public void Dispose()
        {
            _app.Dispose();
        }

        [Fact]
        public void SaveWritesTheStickerWhereItWasPlacedAndSaysSo()
        {
            // Works out the sticker's box in the pixels of the saved image: its real X and Y, plus
            // its real size times the real scale against the background.
            var (left, top, right, bottom) = ActivityThread.Run(() =>
            {
                var background = _viewModel.BackgroundImageVM;
                var sticker = _viewModel.OverlayImageVM;
                var x = sticker.GetOverlayImageRealX(background);
                var y = sticker.GetOverlayImageRealY(background);
                return ((int)x, (int)y, (int)(x + sticker.RealWidth * sticker.GetOverlayImageRealScaleWidth(background)),
                    (int)(y + sticker.RealHeight * sticker.GetOverlayImageRealScaleHeight(background)));
            });
            // The console is captured because the toast only shows up as console text; the finally
            // block puts it back even when a pixel check fails.
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                using (var saved = SavedPicture(() => Tapped(_page.FindByName<RelativeLayout>("SaveRelativeLayout"))))
                {
                    // Three pixels inside opposite corners of the box must be the sticker's
                    // colour, and three pixels outside them must be the white photo, so the
                    // sticker is saved at its on-screen spot and size.
                    AssertNear(HatsColour, saved[left + 3, top + 3]);
                    AssertNear(HatsColour, saved[right - 3, bottom - 3]);
                    AssertNear(White, saved[left - 3, top - 3]);
                    AssertNear(White, saved[right + 3, bottom + 3]);
                }
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("Toast: Image has been saved", output.ToString());
            // After saving, the app goes back to the sticker grid page.
            Assert.True(ActivityThread.WaitFor(() => Current() is NewMainPage));
        }

        [Fact]
        public void TurnedStickerIsSavedTurnedAboutItsCentre()
        {
            ActivityThread.Run(() => _viewModel.OverlayImageVM.Angle = 45);
            var (left, top, middleY) = ActivityThread.Run(() =>
            {
                var background = _viewModel.BackgroundImageVM;
                var sticker = _viewModel.OverlayImageVM;
                var y = sticker.GetOverlayImageRealY(background);
                return ((int)sticker.GetOverlayImageRealX(background), (int)y,
                    (int)(y + sticker.RealHeight * sticker.GetOverlayImageRealScaleHeight(background) / 2));
            });
            using (var saved = SavedPicture(() => Tapped(_page.FindByName<RelativeLayout>("SaveRelativeLayout"))))
            {
                AssertNear(White, saved[left + 3, top + 3]);
                AssertNear(HatsColour, saved[left - 10, middleY]);
            }
        }

        [Fact]
        public void MoreStickersComeFromTheSetPage()
        {
            AddStickers("hats_002", "hats_003");
            // The sticker from the camera plus the two added make three children.
            Assert.Equal(3, ActivityThread.Run(() => _page.FindByName<Grid>("StickersField").Children.Count));
        }

        [Fact]
        public void StickerIsSelectedBroughtToFrontAndDeleted()
        {
            AddStickers("hats_002");
            var field = ActivityThread.Run(() => _page.FindByName<Grid>("StickersField"));
            var first = ActivityThread.Run(() => (StickerView)field.Children[0]);
            var sticker = (ImageViewModel)first.BindingContext;

            // Tapping a sticker selects it, shows its border and moves both its view model and its
            // view to the end of their lists, which brings it to the front.
            ActivityThread.Run(() => Tapped(first.FindByName<Image>("OverlayImg")));
            Assert.True(ActivityThread.Run(() => sticker.IsBorderVisible && _viewModel.OverlayImageVM == sticker));
            Assert.Same(sticker, ActivityThread.Run(() => _viewModel.OverlayImagesVM.Last()));
            Assert.Same(first, ActivityThread.Run(() => field.Children.Last()));

            // The X button removes the sticker from the view model list and from the grid.
            ActivityThread.Run(() => Click(Find<Button>(first, button => button.Text == "X")));
            Assert.DoesNotContain(sticker, ActivityThread.Run(() => _viewModel.OverlayImagesVM.ToList()));
            Assert.DoesNotContain(first, ActivityThread.Run(() => field.Children.ToList()));
        }

        [Theory]
        [InlineData("a caption that is far too long for one line", "a caption that is far too", "long for one line")]
        [InlineData("Monday, again", "Monday, again")]
        [InlineData("Hello", "Hello")]
        [InlineData("a", "a")]
        public void DemotivatorFramesThePictureAndBreaksTheCaption(string caption, params string[] lines)
        {
            var background = ActivityThread.Run(() => _viewModel.BackgroundImageVM.RealHeight);
            // Turning on the switch's native control switches demotivator mode on and shows the
            // caption entry.
            ActivityThread.Run(() => ((CustomSwitchRenderer)Platform.GetRenderer(Find<CustomSwitch>(_page))).Control.Checked = true);
            Assert.True(ActivityThread.Run(() => _viewModel.IsDemotivator && _page.FindByName<MyEntry>("EntryText").IsVisible));
            ActivityThread.Run(() => _page.FindByName<MyEntry>("EntryText").Text = caption);
            Assert.Equal(caption, ActivityThread.Run(() => _viewModel.DemoText));

            using (var saved = SavedPicture(() => Tapped(_page.FindByName<RelativeLayout>("SaveRelativeLayout"))))
            {
                // a 5 px black, white and black border, 100 px more below, and 80 px for each more line of the caption
                Assert.Equal(background - 30 + 20 + 150 + 80 * (lines.Length - 1), saved.Height);
                AssertNear(new Rgba32(0, 0, 0), saved[2, 2]);
                // each line a row of blocks on its baseline, one per letter, half the text size wide and the text size
                // high, centred; the last baseline is the text size and 20 px above the bottom, nothing below it (looked at
                // a quarter of the text size above each baseline: the top of a single line stands over the picture's frame)
                var size = (int)((saved.Height - 80 * (lines.Length - 1)) * 0.05);
                for (var i = 0; i < lines.Length; i++)
                {
                    // A quarter of the text size above each baseline; with size 50 and one line
                    // that is Height − 20 − 50 − 12.
                    var y = saved.Height - 20 - (lines.Length - i) * size - size / 4;
                    // Starts the line so that its width, the letter count times half the text
                    // size, is centred.
                    var left = saved.Width / 2 - lines[i].Length * size / 4f;
                    // j runs one block past each end: those samples and any space must be black,
                    // and the rest white.
                    for (var j = -1; j <= lines[i].Length; j++)
                        AssertNear(j >= 0 && j < lines[i].Length && lines[i][j] != ' ' ? White : new Rgba32(0, 0, 0), saved[(int)(left + (j + 0.5f) * size / 2), y]);
                }
                // Half a text size below the last baseline must still be black, so no part of the
                // caption falls below it.
                AssertNear(new Rgba32(0, 0, 0), saved[saved.Width / 2, saved.Height - 20 - size / 2]);
            }
        }

        [Fact]
        public void ShareHandsAnImageIntentToTheSystem()
        {
            // The count is taken first, so the wait only passes once a new activity has started.
            var started = ActivityThread.Run(() => ActivityThread.StartedActivities.Count);
            ActivityThread.Run(() => Tapped(_page.FindByName<RelativeLayout>("ShareRelativeLayout")));
            Assert.True(ActivityThread.WaitFor(() => ActivityThread.StartedActivities.Count > started));
            var chooser = ActivityThread.Run(() => ActivityThread.StartedActivities.Last());
            // The started activity is a chooser, and the send intent is inside its ExtraIntent
            // extra.
            var send = (Intent)chooser.Extras[Intent.ExtraIntent];
            Assert.Equal(Intent.ActionSend, send.Action);
            Assert.Equal("image/*", send.Type);
            // The stream extra has to be a URI of a file that exists locally.
            Assert.True(File.Exists(new System.Uri(send.Extras[Intent.ExtraStream].ToString()).LocalPath));
        }

        [Fact]
        public void BackGoesToTheCamera()
        {
            ActivityThread.Run(() => Tapped(Find<Label>(_page, label => label.Text == "<")));
            Assert.True(ActivityThread.WaitFor(() => Current() is CameraMergePage));
        }

        [Fact]
        public void SaveFileImageSavesA600By600Copy()
        {
            var picture = ActivityThread.Run(() => _viewModel.BackgroundImageVM.ImageSource);
            // Calls SaveFileImage on the main view model directly instead of going through a
            // button.
            using (var saved = SavedPicture(() => ViewModelHolder.MainVm.SaveFileImage(picture, "memecreator")))
                Assert.Equal((600, 600), (saved.Width, saved.Height));
        }

        /// <summary>Picks the stickers in the hats set of the page the Stickers button opens, then Done.</summary>
        private void AddStickers(params string[] stickers)
        {
            ActivityThread.Run(() => Click(Find<Button>(_page, button => button.Text == "Stickers")));
            // The Stickers button opens the grid, with the eight sets showing.
            Assert.True(ActivityThread.WaitFor(() => Current() is NewMainPage && Items().Length == 8));
            Tap("hats_cover");
            // The hats set has 37 stickers.
            Assert.True(ActivityThread.WaitFor(() => Items().Length == 37));
            // one at a time: the set page takes no tap while it reads the last one
            for (var i = 0; i < stickers.Length; i++)
            {
                Tap(stickers[i]);
                Assert.True(ActivityThread.WaitFor(() => Items().Count(item => item.IsSelected) == i + 1));
            }
            ActivityThread.Run(() => Click(Find<Button>(Current(), button => button.Text == "Done")));
            // The page gets one overlay for each added sticker plus the one from the camera.
            Assert.True(ActivityThread.WaitFor(() => Current() == _page && _viewModel.OverlayImagesVM.Count == stickers.Length + 1));
        }

        /// <summary>Runs the action on the main thread and gives the JPEG it writes to the Pictures folder.</summary>
        private static Image<Rgba32> SavedPicture(Action action)
        {
            var pictures = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures).AbsolutePath;
            // Files already in the folder are listed first, so only the file written by the action
            // counts.
            var before = Directory.GetFiles(pictures, "*.jpg");
            ActivityThread.Run(action);
            string file = null;
            // SingleOrDefault throws when more than one new JPEG appears, so a picture saved twice
            // fails here.
            Assert.True(ActivityThread.WaitFor(() => (file = Directory.GetFiles(pictures, "*.jpg").Except(before).SingleOrDefault()) != null));
            // Waits for the main thread to go idle so the file is completely written before it is
            // loaded; the caller disposes the image.
            ActivityThread.WaitIdle();
            return SixLabors.ImageSharp.Image.Load<Rgba32>(file);
        }

        private static void AssertNear(Rgba32 expected, Rgba32 actual)
        {
            // Sums the channel differences and ignores alpha; (250, 250, 250) against white
            // differs by 15 and passes, which leaves room for JPEG error.
            Assert.True(Math.Abs(expected.R - actual.R) + Math.Abs(expected.G - actual.G) + Math.Abs(expected.B - actual.B) < 30, $"{expected} != {actual}");
        }
    }
}
