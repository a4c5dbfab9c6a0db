// Stand-in for DLToolkit.Forms.Controls.FlowListView: a ListView that lays its items out in rows of FlowColumnCount
// columns, each item a view made from FlowItemTemplate, and reports taps and visibility per item.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace DLToolkit.Forms.Controls
{
    public class FlowListView : ListView
    {
        public static readonly BindableProperty FlowItemsSourceProperty = BindableProperty.Create(nameof(FlowItemsSource),
            typeof(IEnumerable), typeof(FlowListView), null, propertyChanged: OnLayoutChanged);

        public static readonly BindableProperty FlowColumnCountProperty = BindableProperty.Create(nameof(FlowColumnCount),
            typeof(int), typeof(FlowListView), 1, propertyChanged: OnLayoutChanged);

        public static readonly BindableProperty FlowItemTemplateProperty = BindableProperty.Create(nameof(FlowItemTemplate),
            typeof(DataTemplate), typeof(FlowListView), null, propertyChanged: OnLayoutChanged);

        public event EventHandler<ItemTappedEventArgs> FlowItemTapped;
        public event EventHandler<ItemVisibilityEventArgs> FlowItemAppearing;
        public event EventHandler<ItemVisibilityEventArgs> FlowItemDisappearing;

        public FlowListView()
        {
            ItemTemplate = new DataTemplate(() => new FlowListViewInternalCell(this));
            ItemAppearing += (sender, e) => RaiseForRow(FlowItemAppearing, e);
            ItemDisappearing += (sender, e) => RaiseForRow(FlowItemDisappearing, e);
        }

        /// <summary>Nothing to set up: the list needs no platform part of its own.</summary>
        public static void Init()
        {
        }

        public IEnumerable FlowItemsSource
        {
            get { return (IEnumerable)GetValue(FlowItemsSourceProperty); }
            set { SetValue(FlowItemsSourceProperty, value); }
        }

        public int FlowColumnCount
        {
            get { return (int)GetValue(FlowColumnCountProperty); }
            set { SetValue(FlowColumnCountProperty, value); }
        }

        public DataTemplate FlowItemTemplate
        {
            get { return (DataTemplate)GetValue(FlowItemTemplateProperty); }
            set { SetValue(FlowItemTemplateProperty, value); }
        }

        /// <summary>
        /// Rows are rebuilt only when FlowItemsSource, FlowColumnCount or FlowItemTemplate is set,
        /// so a change inside an observable FlowItemsSource is not followed here; FlowListView
        /// regroups its rows when the collection changes.
        /// </summary>
        private static void OnLayoutChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var list = (FlowListView)bindable;
            var columns = Math.Max(1, list.FlowColumnCount);
            var items = list.FlowItemsSource?.Cast<object>().ToList();
            list.ItemsSource = items?
                .Select((item, index) => new { item, index })
                .GroupBy(x => x.index / columns, x => x.item)
                .Select(row => row.ToList())
                .ToList();
        }

        internal int IndexOf(object item)
        {
            return FlowItemsSource?.Cast<object>().ToList().IndexOf(item) ?? -1;
        }

        internal void OnFlowItemTapped(object item)
        {
            FlowItemTapped?.Invoke(this, new ItemTappedEventArgs(null, item, IndexOf(item)));
        }

        private void RaiseForRow(EventHandler<ItemVisibilityEventArgs> handler, ItemVisibilityEventArgs rowArgs)
        {
            foreach (var item in (IEnumerable<object>)rowArgs.Item)
                handler?.Invoke(this, new ItemVisibilityEventArgs(item, IndexOf(item)));
        }
    }

    /// <summary>One row of a FlowListView: a grid of FlowColumnCount equal columns, one item view in each.</summary>
    public class FlowListViewInternalCell : ViewCell
    {
        private readonly FlowListView _list;

        public FlowListViewInternalCell(FlowListView list)
        {
            _list = list;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var row = BindingContext as IEnumerable<object>;
            var grid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
            for (var i = 0; i < Math.Max(1, _list.FlowColumnCount); i++)
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            var column = 0;
            foreach (var item in row ?? Enumerable.Empty<object>())
            {
                var content = _list.FlowItemTemplate?.CreateContent();
                var itemView = content as View ?? (content as ViewCell)?.View ?? new ContentView();
                itemView.BindingContext = item;
                var tap = new TapGestureRecognizer();
                tap.Tapped += (sender, e) => _list.OnFlowItemTapped(item);
                itemView.GestureRecognizers.Add(tap);
                grid.Children.Add(itemView, column++, 0);
            }
            View = grid;
        }
    }
}
