/*
 * Replaces the renderer for every Xamarin.Forms Entry, so each native text field selects all of
 * its text whenever it gains focus.
 */
using Android.Content;
using Android.Graphics;
using MemeCreator.Droid.CustomRenders;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Entry), typeof(MyEntryRenderer))]
namespace MemeCreator.Droid.CustomRenders
{
	public class MyEntryRenderer : EntryRenderer
	{
		protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
		{
			base.OnElementChanged(e);
		    // The flag is set once, when the renderer is first attached.
		    if (e.OldElement == null)
		    {
		        Control.SetSelectAllOnFocus(true);
		    }
        }
	}
}
