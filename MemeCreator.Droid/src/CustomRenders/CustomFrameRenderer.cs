/*
 * Draws a CustomFrame's background as a rounded GradientDrawable that takes its fill, stroke and
 * corner radius from the element, and rebuilds it whenever the element raises its outline-colour
 * or visibility events. When visibility is false, the border is drawn with zero width in
 * transparent, and the padding is removed. When it is true, the element's border and padding come
 * back.
 */
using System.ComponentModel;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using MemeCreator.Droid.CustomRenders;
using MemeCreator.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Android.Graphics.Color;

[assembly: ExportRenderer(typeof(CustomFrame), typeof(CustomFrameRenderer))]
namespace MemeCreator.Droid.CustomRenders
{
    public class CustomFrameRenderer : VisualElementRenderer<CustomFrame>
    {
        GradientDrawable _normal;

        GradientDrawable _pressed;

        /// <summary>
        /// Handlers are removed from OldElement and added to NewElement, and the drawable is set
        /// before the base renderer runs.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<CustomFrame> e)
        {
            if (e.OldElement != null)
            {
                e.OldElement.OutLineColorChanged -= CustomFramOnOutLineColorChanged;
                e.OldElement.VisibilityChanged -= CustomFramOnVisibilityChanged;
            }

            var border = e.NewElement;
            if (border == null)
            {
                base.OnElementChanged(e);
                return;
            }

            _normal = new GradientDrawable();
            _normal.SetColor(border.BackgroundColor.ToAndroid());
            _normal.SetStroke(border.BorderWidth, border.OutlineColor.ToAndroid());
            _normal.SetCornerRadius((float)border.BorderRadius);

            SetBackgroundDrawable(_normal);

            border.OutLineColorChanged += CustomFramOnOutLineColorChanged;
            border.VisibilityChanged += CustomFramOnVisibilityChanged;
            base.OnElementChanged(e);
        }

        void CustomFramOnVisibilityChanged(object sender, bool b)
        {
            var border = sender as CustomFrame;

            _normal = new GradientDrawable();
            _normal.SetColor(border.BackgroundColor.ToAndroid());
            _normal.SetStroke(b ? border.BorderWidth : 0, b ? border.OutlineColor.ToAndroid() : Color.Transparent);
            _normal.SetCornerRadius((float)border.BorderRadius);
            // Thickness values are cast to int and passed to SetPadding as raw pixels; a Thickness
            // of 4.5 becomes 4.
            var padding = b ? border.Padding : new Thickness(0, 0, 0, 0);
            SetPadding((int)padding.Left, (int)padding.Top, (int)padding.Right, (int)padding.Bottom);
            SetBackgroundDrawable(_normal);
            RequestLayout();
        }

        void CustomFramOnOutLineColorChanged(object sender, Xamarin.Forms.Color color)
        {
            var border = sender as CustomFrame;

            _normal = new GradientDrawable();
            _normal.SetColor(border.BackgroundColor.ToAndroid());
            // The stroke uses the colour carried by the event, not the element's OutlineColor
            // property.
            _normal.SetStroke(border.BorderWidth, color.ToAndroid());
            _normal.SetCornerRadius((float)border.BorderRadius);

            SetBackgroundDrawable(_normal);
        }

        /// <summary>
        /// This only defers to the base class, so changes to properties such as BackgroundColor or
        /// BorderRadius do not rebuild the drawable; only the two events do.
        /// </summary>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {

            base.OnElementPropertyChanged(sender, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Element != null)
            {
                Element.OutLineColorChanged -= CustomFramOnOutLineColorChanged;
                Element.VisibilityChanged -= CustomFramOnVisibilityChanged;
            }
            base.Dispose(disposing);
        }
    }
}
