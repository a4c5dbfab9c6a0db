// The editor pages' rules: a sticker kept partly on the photo, and a camera sticker carried onto the photo taken.
using System;
using System.Linq;
using System.Threading.Tasks;
using MemeCreator.Helpers;
using MemeCreator.ViewModels;
using MemeCreator.Views;
using Xamarin.Forms;
using Xunit;

namespace MemeCreator.Tests
{
    public class MergeTests
    {
        [Theory]
        [InlineData(0f, 1f)]
        [InlineData(0f, 0.5f)]
        [InlineData(30f, 2f)]
        public void AQuarterOfTheStickerStaysOnThePhoto(float angle, float scale)
        {
            var vm = new BaseMergeViewModel
            {
                BackgroundImageVM = new ImageViewModel(400, 300) { X = 20, Y = 10 },
                OverlayImageVM = new ImageViewModel(100, 100) { Angle = angle, Scale = scale }
            };
            var sticker = vm.OverlayImageVM;
            var quarter = scale * sticker.RombWith / 4;

            vm.MoveOverlayImage(1000, -1000);
            Assert.Equal(420 - quarter, sticker.X + 50 - scale * sticker.RombWith / 2, 3);
            Assert.Equal(10 + quarter, sticker.Y + 50 + scale * sticker.RombHeight / 2, 3);
            Assert.Equal(sticker.Marker, vm.OverlayMarker);
            Assert.True(vm.IsBorderVisible);

            vm.MoveOverlayImage(-1000, 1000);
            Assert.Equal(20 + quarter, sticker.X + 50 + scale * sticker.RombWith / 2, 3);
            Assert.Equal(310 - quarter, sticker.Y + 50 - scale * sticker.RombHeight / 2, 3);
        }

        /// <summary>
        /// The camera page turns the sticker against the device's turn (-90° a quarter turn, none upside down) and the
        /// photo comes turned upright, so the sticker's centre on the 360 x 480 preview lands on the same spot of the
        /// photo, upright and scaled with it.
        /// </summary>
        [Theory]
        [InlineData(0, 360, 480)]
        [InlineData(1, 480, 360)]
        [InlineData(2, 360, 480)]
        [InlineData(3, 480, 360)]
        public async Task ACameraStickerLandsOnThePhotoWhereItWasOnThePreview(int rotationFactor, int photoWidth, int photoHeight)
        {
            var host = TestHost.Start();
            host.Photo = new Size(photoWidth, photoHeight);
            CommonHelper.FrontCamera = 0;
            var onPreview = new ImageViewModel(300, 300) { X = 30, Y = 10, Angle = rotationFactor == 2 ? 0 : -90 * rotationFactor };
            var page = new MergeImagePage(ImageSource.FromFile("sticker"), onPreview, null, rotationFactor, 480, 360);
            var vm = (MergeImageViewModel)page.BindingContext;

            Assert.True(await vm.LoadBackgroundImage(360, 480, 1, new byte[1], onPreview));

            var photo = vm.BackgroundImageVM;
            var sticker = vm.OverlayImageVM;
            var scale = photo.DisplayHeight / (rotationFactor % 2 == 0 ? 480 : 360);
            var (x, y) = rotationFactor == 1 ? (480 - 160, 180) : rotationFactor == 3 ? (160, 360 - 180) : (180, 160);
            Assert.Equal(photo.X + scale * x, sticker.X + sticker.DisplayWidth / 2, 3);
            Assert.Equal(photo.Y + scale * y, sticker.Y + sticker.DisplayHeight / 2, 3);
            Assert.Equal(0, sticker.Angle % 360);
            Assert.Equal(scale, sticker.Scale, 3);
            Assert.Single(page.FindByName<Grid>("StickersField").Children.OfType<StickerView>());
        }
    }
}
