/*
 * Renders CustomSwitch as a native Android Switch and keeps both sides in step. The element's
 * Toggled event sets Control.Checked, and the native CheckedChange event writes IsToggled back.
 * Writing back an equal value does not raise Toggled again, because Xamarin.Forms skips
 * property-changed callbacks when a bindable property keeps its value; this ends the round trip.
 */
using Android.Content;
using Android.Widget;
using MemeCreator.Droid.CustomRenders;
using MemeCreator.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Switch = Android.Widget.Switch;

[assembly: ExportRenderer(typeof(CustomSwitch), typeof(CustomSwitchRenderer))]
namespace MemeCreator.Droid.CustomRenders
{
    public class CustomSwitchRenderer : ViewRenderer<CustomSwitch, Switch>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<CustomSwitch> e)
        {
            base.OnElementChanged(e);

            if (Control == null)
            {
                var switche = new Switch(Forms.Context);

                // The custom off and on drawables are applied only when the platform switch comes
                // without a thumb drawable.
                if (switche.ThumbDrawable == null)
                {
                    switche.ThumbDrawable = Resources.GetDrawable(Resource.Drawable.btn_switch_off);
                    switche.TrackDrawable = Resources.GetDrawable(Resource.Drawable.btn_switch_on);
                }

                switche.CheckedChange += ControlValueChanged;

                SetNativeControl(switche);
            }

            // Moves the Toggled subscription from the old element to the new one, so only the
            // current element drives the control.
            if (e.OldElement != null)
            {
                e.OldElement.Toggled -= ElementToggled;
            }

            if (e.NewElement != null)
            {
                e.NewElement.Toggled += ElementToggled;
                Control.TextOn = e.NewElement.TextOn;
                Control.TextOff = e.NewElement.TextOff;
                Control.Checked = e.NewElement.IsToggled;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Control.CheckedChange -= ControlValueChanged;
                Element.Toggled -= ElementToggled;
            }

            base.Dispose(disposing);
        }

        void ElementToggled(object sender, ToggledEventArgs e)
        {
            Control.Checked = Element.IsToggled;
        }

        void ControlValueChanged(object sender, System.EventArgs e)
        {
            Element.IsToggled = Control.Checked;
        }
    }
}
