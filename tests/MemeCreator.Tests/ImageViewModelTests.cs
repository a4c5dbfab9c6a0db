// A sticker's geometry: moves turned into the parent's axes, and the corner handles on the turned, scaled box.
using MemeCreator.ViewModels;
using Xunit;

namespace MemeCreator.Tests
{
    public class ImageViewModelTests
    {
        [Fact]
        public void AMoveIsTurnedAndScaledLikeTheSticker()
        {
            var sticker = new ImageViewModel(100, 50) { Angle = 90, Scale = 2 };

            var moved = sticker.Transform(10, 5);

            Assert.Equal(-10, moved.Item1, 3);
            Assert.Equal(20, moved.Item2, 3);
        }

        [Fact]
        public void TheHandlesSitOnOppositeCornersOfTheTurnedBox()
        {
            var sticker = new ImageViewModel(100, 50) { X = 10, Y = 20 };

            var marker = sticker.MoveMarkers();
            Assert.Equal((110f, 70f), (marker.X, marker.Y));
            Assert.Equal((10f, 20f), (sticker.DeletionMarker.X, sticker.DeletionMarker.Y));

            // centre (60, 45); the corner (+50, +25) scaled by 2 and turned a quarter clockwise is (-50, +100)
            sticker.Angle = 90;
            sticker.Scale = 2;
            marker = sticker.MoveMarkers();
            Assert.Same(marker, sticker.Marker);
            Assert.Equal(10, marker.X, 3);
            Assert.Equal(145, marker.Y, 3);
            Assert.Equal(110, sticker.DeletionMarker.X, 3);
            Assert.Equal(-55, sticker.DeletionMarker.Y, 3);
        }
    }
}
