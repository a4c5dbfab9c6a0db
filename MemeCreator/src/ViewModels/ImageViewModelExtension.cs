/*
 * Computes where an overlay image's handles sit on screen and converts its on-screen placement
 * into coordinates and scale factors relative to a background image's full-resolution pixels. The
 * conversions take on-screen offsets and sizes and multiply them by each image's ratio of real to
 * display size, so a merge step can draw the overlay on the full-size picture.
 */
using Xamarin.Forms;

namespace MemeCreator.ViewModels
{
    public static class ImageViewModelExtension
    {
        /// <summary>
        /// Rotates the half-diagonal (DisplayWidth/2, DisplayHeight/2) by the angle, scales it, and
        /// adds it to the image centre, which puts Marker on one corner. DeletionMarker goes on the
        /// opposite corner by subtracting the same vector. For example, width 100, height 50, angle
        /// 0, scale 1 and X = Y = 0 give Marker (100, 50) and DeletionMarker (0, 0). Marker is
        /// replaced with a new object, but DeletionMarker is changed in place, so it must already
        /// exist.
        /// </summary>
        public static Marker MoveMarkers(this ImageViewModel overlay)
        {
            var uniqueFormula = overlay.DisplayWidth * (float)overlay.CosAngle / 2 - overlay.DisplayHeight * (float)overlay.SinAngle / 2;
            var uniqueFormula2 = overlay.DisplayWidth * (float)overlay.SinAngle / 2 + overlay.DisplayHeight * (float)overlay.CosAngle / 2;
            var marker = new Marker
            {
                X = (float)(overlay.X + overlay.Scale * uniqueFormula + overlay.DisplayWidth / 2),
                Y = (float)(overlay.Y + overlay.Scale * uniqueFormula2 + overlay.DisplayHeight / 2)
            };
            overlay.Marker = marker;
            overlay.DeletionMarker.X = (float)(overlay.X - overlay.Scale * uniqueFormula + overlay.DisplayWidth / 2);
            overlay.DeletionMarker.Y = (float)(overlay.Y - overlay.Scale * uniqueFormula2 + overlay.DisplayHeight / 2);
            return marker;
        }

        /// <summary>
        /// Scaling about the centre moves the top edge up by (Scale - 1) * DisplayHeight / 2. The
        /// background's scaled top edge is subtracted from the overlay's, and the result is
        /// converted to background pixels. For example, overlay Y 100, scale 2 and height 50 give
        /// 75; with the background at Y 0, scale 1 and real/display 1000/500, the result is 150.
        /// </summary>
        public static float GetOverlayImageRealY(this ImageViewModel overlay, ImageViewModel background)
        {
            if (overlay != null && background != null)
            {
                var imageRatio = background.RealHeight / background.DisplayHeight;

                return (float)((overlay.Y - (overlay.Scale - 1) * overlay.DisplayHeight / 2 - (background.Y - (background.Scale - 1) * background.DisplayHeight / 2)) * imageRatio);
            }
            return 0;
        }

        public static float GetOverlayImageRealX(this ImageViewModel overlay, ImageViewModel background)
        {
            if (overlay != null && background != null)
            {
                var imageRatio = background.RealWidth / background.DisplayWidth;

                return (float)((overlay.X - (overlay.Scale - 1) * overlay.DisplayWidth / 2 - (background.X - (background.Scale - 1) * background.DisplayWidth / 2)) * imageRatio);
            }
            return 0;
        }

        /// <summary>
        /// Dividing the background's pixels-per-display-unit by the overlay's gives the factor that
        /// sizes the overlay's own pixels to match the background. Multiplying by Scale adds the
        /// user's zoom. A missing image returns 1, meaning no scaling.
        /// </summary>
        public static float GetOverlayImageRealScaleWidth(this ImageViewModel overlay, ImageViewModel background)
        {
            if (overlay != null && background != null)
            {
                var imageRatio = background.RealWidth / background.DisplayWidth;
                var overlayRatio = overlay.RealWidth / overlay.DisplayWidth;

                return (float)(imageRatio / overlayRatio) * overlay.Scale;
            }
            return 1;
        }

        public static float GetOverlayImageRealScaleHeight(this ImageViewModel overlay, ImageViewModel background)
        {
            if (overlay != null && background != null)
            {
                var imageRatio = background.RealHeight / background.DisplayHeight;
                var overlayRatio = overlay.RealHeight / overlay.DisplayHeight;

                return (float)(imageRatio / overlayRatio * overlay.Scale);
            }
            return 1;
        }
    }
}
