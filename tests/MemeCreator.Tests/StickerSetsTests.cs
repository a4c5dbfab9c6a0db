// The sticker grid (NewMainPage's view model over MemeLocalService): sets, a set's stickers, picking and going back.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using MemeCreator.Services;
using MemeCreator.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace MemeCreator.Tests
{
    public class StickerSetsTests
    {
        /// <summary>
        /// The eight built-in set covers in listing order; the first screen and the screen after
        /// going back must both match it exactly.
        /// </summary>
        private static readonly string[] Covers =
        {
            "accessoires_cover", "glasses_cover", "halloween_cover", "hats_cover",
            "littlemonsters_cover", "smiles_cover", "watercolor_cover", "newyear_cover"
        };

        [Fact]
        public void OpeningASetShowsItsStickersAndGoingBackShowsTheSets()
        {
            var host = TestHost.Start();
            var vm = new MainViewModel();
            var changed = new List<string>();
            ((INotifyPropertyChanged)vm).PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
            Assert.Equal(Covers, vm.Images.Select(item => item.ImageUrl));
            Assert.Equal(("Meme Creator", "Select a set"), (vm.Title, vm.SubTitle));

            var hats = vm.Images[3];
            // Selecting a cover opens its set; the bytes passed along do not matter for a set.
            vm.SelectImageCommand.Execute(Tuple.Create(hats, new byte[1]));

            Assert.Equal(Enumerable.Range(1, 37).Select(i => $"hats_{i:000}"), vm.Images.Select(item => item.ImageUrl));
            // Sticker names run hats_001 to hats_037, and their PostIds are the bare numbers 1 to
            // 37.
            Assert.Equal(Enumerable.Range(1, 37).Select(i => i.ToString()), vm.Images.Select(item => item.PostId));
            Assert.Equal(("Stickers", "Select a sticker"), (vm.Title, vm.SubTitle));
            Assert.True(vm.IsGoBackVisible);
            // Opening a set tracks a screen named after the cover's PostId.
            Assert.Contains("screen " + hats.PostId, host.Tracked);
            Assert.Contains(nameof(vm.Title), changed);
            Assert.Contains(nameof(vm.Images), changed);

            vm.GoBackCommand.Execute(null);

            Assert.Equal(Covers, vm.Images.Select(item => item.ImageUrl));
            Assert.Equal("Meme Creator", vm.Title);
            Assert.False(vm.IsGoBackVisible);
        }

        [Fact]
        public void PickingAStickerOpensTheCameraWithItsPicture()
        {
            var host = TestHost.Start();
            var vm = new MainViewModel();
            byte[] opened = null;
            vm.OnOpenCamera += (sender, bytes) => opened = bytes;
            vm.SelectImageCommand.Execute(Tuple.Create(vm.Images[0], new byte[1]));

            var png = new byte[] { 137, 80, 78, 71 };
            vm.SelectImageCommand.Execute(Tuple.Create(vm.Images[1], png));

            // The bytes passed with the sticker reach OnOpenCamera as the same array, not a copy.
            Assert.Same(png, opened);
            Assert.Equal("accessoires_002", vm.SelectedImageUrl);
            Assert.Contains("Sticker accessoires_002", host.Tracked);
        }

        [Fact]
        public void AMultiplePickReturnsTheChosenStickersUpToTheLimit()
        {
            TestHost.Start();
            var vm = new MainViewModel { MaxSelectCount = 2, IsNeedConfirmSelection = true };
            ImageSource[] returned = null;
            vm.ReturnSelection += (sender, sources) => returned = sources;
            // Opens the sixth set before picking; `stickers` keeps that set's item list.
            vm.SelectImageCommand.Execute(Tuple.Create(vm.Images[5], new byte[1]));
            var stickers = vm.Images;

            foreach (var sticker in stickers.Take(3))
                vm.SelectImageCommand.Execute(Tuple.Create(sticker, new byte[1]));
            // With a limit of two, the third pick is ignored.
            Assert.Equal(new[] { true, true, false }, stickers.Take(3).Select(item => item.IsSelected));
            Assert.True(vm.IsDoneVisible);

            // Unselecting frees a place, so the third sticker can then be picked and Done returns
            // exactly two sources.
            vm.UnselectImageCommand.Execute(stickers[0]);
            vm.SelectImageCommand.Execute(Tuple.Create(stickers[2], new byte[1]));
            vm.DoneSelectionCommand.Execute(null);

            Assert.Equal(new[] { false, true, true }, stickers.Take(3).Select(item => item.IsSelected));
            Assert.Equal(2, returned.Length);
        }

        [Fact]
        public async Task AnIdThatNamesNoLocalSetIsRefused()
        {
            // MemeLocalService throws instead of returning an empty list for an id that is not one
            // of its sets.
            await Assert.ThrowsAsync<InvalidOperationException>(() => new MemeLocalService().GetAllMemes("unknown", true, null));
        }
    }
}
