/*
 * Renders RoomRequestViewCell cells on Android by wrapping the renderer of the cell's Forms view
 * in a ViewCellContainer. A container that comes back as convertView is returned with the view it
 * already holds, since Update does nothing. On each layout pass the container converts its pixel
 * bounds to Forms units, lays the Forms element out at that size and then updates the native
 * renderer.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using View = Android.Views.View;

[assembly: ExportRenderer(typeof(DALDAREX.Viewer.Mobile.Shared.Features.Controls.RoomRequestViewCell), typeof(DALDAREX.Viewer.Mobile.Droid.Features.Controls.GridView.GridViewCellRenderer))]

namespace DALDAREX.Viewer.Mobile.Droid.Features.Controls.GridView
{
	public class GridViewCellRenderer : CellRenderer
    {
		protected override View GetCellCore(Cell item, View convertView, ViewGroup parent, Android.Content.Context context)
		{
			var viewCell = (ViewCell)item;
			var container = convertView as ViewCellContainer;

			if (container != null)
			{
				container.Update(viewCell);
				return container;
			}

			var view = RendererFactory.GetRenderer(viewCell.View);
			return new ViewCellContainer(context, view, viewCell, parent);
		}

		private class ViewCellContainer : ViewGroup
		{
			private Xamarin.Forms.Platform.Android.IVisualElementRenderer view;
			private View parent;
			private Xamarin.Forms.ViewCell viewCell;

			public ViewCellContainer(Context context, Xamarin.Forms.Platform.Android.IVisualElementRenderer view, ViewCell viewCell, View parent) : base(context)
			{
				this.view = view;
				this.parent = parent;
				this.viewCell = viewCell;

				AddView(view.ViewGroup);
			}

			public void Update(ViewCell cell)
			{
			}

			protected override void OnLayout(bool changed, int l, int t, int r, int b)
			{
				// FromPixels divides by the display density; for example, 300 pixels at density 2
				// gives a width of 150 Forms units.
				double width = Context.FromPixels(r - l);
				double height = Context.FromPixels(b - t);

				view.Element.Layout(new Xamarin.Forms.Rectangle(0, 0, width, height));
				// Element.Layout sets the Forms bounds first; UpdateLayout then lays out the
				// native children to match them.
				view.UpdateLayout();
			}
		}
	}
}
