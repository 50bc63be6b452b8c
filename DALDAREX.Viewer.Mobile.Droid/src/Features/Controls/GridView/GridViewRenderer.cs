/*
 * Renders the shared GridView as an Android GridView whose adapter, GridDataSource, calls back
 * into this renderer for the item count and for each cell. OnElementChanged builds a new widget:
 * it sets the column count from screen width, padding, spacing and background, moves the property
 * and collection handlers from the old element to the new one, then attaches the adapter and the
 * click handler. A tap maps its position to an item in ItemsSource and raises the element's
 * item-selected event. A configuration change to a different orientation rebuilds the control by
 * calling OnElementChanged with the same element as old and new.
 */
using Android.Content;
using Android.Content.Res;
using DALDAREX.Viewer.Mobile.Shared.Features.Controls;
using System;
using System.Collections.Specialized;
using System.Linq;
using Android.App;
using Android.Widget;
using Rectangle = Xamarin.Forms.Rectangle;
using View = Android.Views.View;
using ViewGroup = Android.Views.ViewGroup;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Java.Lang;

[assembly: ExportRenderer(typeof(DALDAREX.Viewer.Mobile.Shared.Features.Controls.GridView), typeof(DALDAREX.Viewer.Mobile.Droid.Features.Controls.GridView.GridViewRenderer))]

namespace DALDAREX.Viewer.Mobile.Droid.Features.Controls.GridView
{
    public class GridViewRenderer : Xamarin.Forms.Platform.Android.ViewRenderer<Shared.Features.Controls.GridView, Android.Widget.GridView>
    {
		private GridDataSource dataSource;
		/// <summary>
		/// Readonly and not set in the constructor, so it holds the enum's default;
		/// OnConfigurationChanged compares each new orientation against it.
		/// </summary>
		private readonly Android.Content.Res.Orientation orientation;

		public GridViewRenderer(Context context) : base(context)
		{
		}

		/// <summary>
		/// Created on first use and then kept across rebuilds; its delegates call this renderer's
		/// methods, which read the current Element each time.
		/// </summary>
		GridDataSource DataSource => dataSource ?? (dataSource = new GridDataSource(GetCell, RowsInSection));

		protected override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
		{
			base.OnConfigurationChanged(newConfig);

			if (newConfig.Orientation == orientation)
				return;

			// Same element as old and new, so its handlers are removed and added again once, and a
			// fresh GridView replaces the native control.
			OnElementChanged(new Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Shared.Features.Controls.GridView>(Element, Element));
		}

		protected override void OnAttachedToWindow()
		{
			base.OnAttachedToWindow();
			Element.Layout(Element.ParentView.Bounds);
		}

		protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Shared.Features.Controls.GridView> e)
		{
			base.OnElementChanged(e);

			// Without a new element nothing is built; the old element's handlers are still removed.
			if (e.NewElement == null)
			{
				Unbind(e.OldElement);
				return;
			}

			var grid = new Android.Widget.GridView(Forms.Context);
			grid.SetGravity(GravityFlags.Center);
			grid.SetColumnWidth(Convert.ToInt32(Element.ItemWidth));
			grid.StretchMode = StretchMode.ColumnWidth;

			var metrics = Resources.DisplayMetrics;
			int spacing = (int)e.NewElement.ColumnSpacing;
			int width = metrics.WidthPixels;
			int itemWidth = (int)e.NewElement.ItemWidth;
			// The last column needs no trailing spacing, so one more column is added when the
			// leftover fits an item. Example: width 1000, itemWidth 300, spacing 40 gives 1000/340
			// = 2 with 320 left, and since 320 ≥ 300 the grid gets 3 columns. If itemWidth plus
			// spacing is zero the division throws DivideByZeroException.
			int nCol = width / (itemWidth + spacing);
			if ((width - nCol * (itemWidth + spacing)) >= itemWidth)
			{
				nCol = nCol + 1;
			}
			grid.SetNumColumns(nCol);

			grid.SetPadding(Convert.ToInt32(Element.Padding.Left), Convert.ToInt32(Element.Padding.Top), Convert.ToInt32(Element.Padding.Right), Convert.ToInt32(Element.Padding.Bottom));
			grid.SetBackgroundColor(Element.BackgroundColor.ToAndroid());
			grid.SetHorizontalSpacing(Convert.ToInt32(Element.ColumnSpacing));
			grid.SetVerticalSpacing(Convert.ToInt32(Element.RowSpacing));

			// Removing handlers before adding them means a rebuild with the same element does not
			// subscribe them twice.
			Unbind(e.OldElement);
			Bind(e.NewElement);

			grid.Adapter = DataSource;
			grid.ItemClick += CollectionViewItemClick;

			SetNativeControl(grid);
		}

		private void CollectionViewItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			// ElementAt walks the sequence from the start, so the cost of a lookup grows with the
			// position.
			var item = Element.ItemsSource.Cast<object>().ElementAt(e.Position);
			Element.InvokeItemSelectedEvent(this, item);
		}

		private void Unbind(Shared.Features.Controls.GridView oldElement)
		{
			if (oldElement == null)
				return;

			oldElement.PropertyChanging -= ElementPropertyChanging;
			oldElement.PropertyChanged -= ElementPropertyChanged;

			// Collection handlers are only attached when ItemsSource raises change notifications;
			// a plain list gets none.
			if (oldElement.ItemsSource is INotifyCollectionChanged)
				((INotifyCollectionChanged)oldElement.ItemsSource).CollectionChanged -= DataCollectionChanged;
		}

		private void Bind(Shared.Features.Controls.GridView newElement)
		{
			if (newElement == null)
				return;

			newElement.PropertyChanging += ElementPropertyChanging;
			newElement.PropertyChanged += ElementPropertyChanged;

			if (newElement.ItemsSource is INotifyCollectionChanged)
				((INotifyCollectionChanged)newElement.ItemsSource).CollectionChanged += DataCollectionChanged;
		}

		private void ElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// PropertyChanging removes the handler from the outgoing collection and this handler
			// adds it to the incoming one, so one ItemsSource swap keeps exactly one subscription.
			if (e.PropertyName != "ItemsSource")
				return;

			if (Element.ItemsSource is INotifyCollectionChanged)
				((INotifyCollectionChanged)Element.ItemsSource).CollectionChanged += DataCollectionChanged;
		}

		private void ElementPropertyChanging(object sender, Xamarin.Forms.PropertyChangingEventArgs e)
		{
			if (e.PropertyName != "ItemsSource")
				return;

			if (Element.ItemsSource is INotifyCollectionChanged)
				((INotifyCollectionChanged)Element.ItemsSource).CollectionChanged -= DataCollectionChanged;
		}

		private void DataCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
		}

		public int RowsInSection()
		{
			// ItemsSource must implement ICollection; otherwise the cast gives null and reading
			// Count throws NullReferenceException.
			var list = Element.ItemsSource as System.Collections.ICollection;
			return list.Count;
		}

		public View GetCell(int position, View convertView, ViewGroup parent)
		{
			// Every call creates a new cell from the template and a new renderer; convertView is
			// not reused.
			var item = Element.ItemsSource.Cast<object>().ElementAt(position);
			// The template must produce a RoomRequestViewCell, or the cast yields null and setting
			// BindingContext throws.
			var cell = Element.ItemTemplate.CreateContent() as RoomRequestViewCell;
			cell.BindingContext = item;
			cell.Bind();

			var renderer = Xamarin.Forms.Platform.Android.Platform.CreateRenderer(cell.View);
			// Each cell is sized to ItemWidth by ItemHeight, taken as pixels, matching the column
			// width set on the grid.
			renderer.ViewGroup.LayoutParameters = new AbsListView.LayoutParams(Convert.ToInt32(Element.ItemWidth), Convert.ToInt32(Element.ItemHeight));

			return renderer.ViewGroup;
		}
	}

	/// <summary>
	/// BaseAdapter that gets its count and views from the two delegates it is given, so it holds no
	/// data of its own.
	/// </summary>
	public class GridDataSource : BaseAdapter
	{
		private readonly OnGetCell onGetCell;
		private readonly OnRowsInSection onRowsInSection;

		public GridDataSource(OnGetCell onGetCell, OnRowsInSection onRowsInSection)
		{
			this.onGetCell = onGetCell;
			this.onRowsInSection = onRowsInSection;
		}

		/// <summary>
		/// This constructor leaves both delegates null, so Count or GetView would throw
		/// NullReferenceException.
		/// </summary>
		public GridDataSource(Context context)
		{
		}

		public override int Count => onRowsInSection();

		/// <summary>
		/// Every position returns a null item and an id of 0, so the position is the only identity;
		/// the renderer's click handler relies on it.
		/// </summary>
		public override Java.Lang.Object GetItem(int position)
		{
			return null;
		}

		public override long GetItemId(int position)
		{
			return 0;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			return onGetCell(position, convertView, parent);
		}

		public delegate View OnGetCell(int position, View convertView, ViewGroup parent);

		public delegate int OnRowsInSection();
	}

}
