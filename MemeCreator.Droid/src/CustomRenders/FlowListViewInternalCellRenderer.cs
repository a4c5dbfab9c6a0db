/*
 * Renders the internal cells of DLToolkit's FlowListView with the standard view cell. On every
 * cell request it also makes the parent native ListView's selector and cache colour hint
 * transparent, so touched or selected rows show no highlight.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using DLToolkit.Forms.Controls;
using MemeCreator.Droid.CustomRenders;
using MemeCreator.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ListView = Android.Widget.ListView;

[assembly: ExportRenderer(
		typeof(FlowListViewInternalCell),
		typeof(FlowListViewInternalCellRenderer))]
namespace MemeCreator.Droid.CustomRenders
{
    public class FlowListViewInternalCellRenderer : ViewCellRenderer
    {
        protected override global::Android.Views.View GetCellCore(Cell item, global::Android.Views.View convertView, ViewGroup parent, global::Android.Content.Context context)
        {
            var view = base.GetCellCore(item, convertView, parent, context);
            // When the parent is not a native ListView, the cell is returned unchanged. The
            // settings are reapplied on every call, since the same list asks for many cells.
            var listView = parent as ListView;

            if (listView != null)
            {
                listView.SetSelector(Android.Resource.Color.Transparent);

                listView.CacheColorHint = global::Android.Graphics.Color.Transparent;
            }

            return view;
        }
    }
}
