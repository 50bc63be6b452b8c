/*
 * Shows the shared available-cameras view on Android as a horizontally scrolling RecyclerView and
 * turns a tap on a camera into a messaging-center message. When a new element arrives,
 * OnElementChanged builds the list with a horizontal LinearLayoutManager, hands the element's
 * Cameras list to a RecyclerViewAdapter, subscribes to its ItemClick and installs the list as the
 * native control. Padding is reset to zero after creation and again on every size change.
 */
using Android.App;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using VelriRexCamera = DALDAREX.Viewer.Common.Features.Cameras.Camera;
using AvailableCamerasViewXF = DALDAREX.Viewer.Mobile.Shared.Features.Cameras.AvailableCamerasView;
using DALDAREX.Viewer.Mobile.Shared.Configuration;
using DALDAREX.Viewer.Mobile.Shared;

[assembly: ExportRenderer(typeof(AvailableCamerasViewXF), typeof(DALDAREX.Viewer.Mobile.Droid.Features.Cameras.AvailableCamerasRenderer))]

namespace DALDAREX.Viewer.Mobile.Droid.Features.Cameras
{
	public class AvailableCamerasRenderer : ViewRenderer<AvailableCamerasViewXF, RecyclerView>
	{
		private RecyclerView recyclerView;
		private RecyclerViewAdapter adapter;

		public AvailableCamerasRenderer(Android.Content.Context context) : base(context)
		{
		}

		private RecyclerViewAdapter Adapter => adapter;

		protected override void OnElementChanged(ElementChangedEventArgs<AvailableCamerasViewXF> e)
		{
			base.OnElementChanged(e);

			if (e.NewElement != null)
			{
				recyclerView = new RecyclerView(Android.App.Application.Context);
				var layoutManager = new LinearLayoutManager(Context, LinearLayoutManager.Horizontal, false);
				layoutManager.Orientation = LinearLayoutManager.Horizontal;

				recyclerView.SetLayoutManager(layoutManager);
				recyclerView.HorizontalScrollBarEnabled = false;
				recyclerView.VerticalScrollBarEnabled = false;

				UpdatePadding();

				// The adapter keeps a reference to the element's Cameras list rather than a copy,
				// so it reads whatever that list holds when it counts or binds rows.
				adapter = new RecyclerViewAdapter(Context, e.NewElement.Cameras);
				Adapter.ItemClick += OnItemClicked;
				recyclerView.SetAdapter(Adapter);
				SetNativeControl(recyclerView);
			}
		}

		protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
		{
			base.OnSizeChanged(w, h, oldw, oldh);

			UpdatePadding();
		}

        private void UpdatePadding()
        {
			recyclerView.SetPadding(0, 0, 0, 0);
		}

		/// <summary>
		/// Sender is the shared view (Element) and the payload is the tapped camera, so subscribers
		/// to CameraSelectedForPlayback must subscribe with the shared view type as sender.
		/// </summary>
		private void OnItemClicked(object sender, VelriRexCamera camera)
		{
			MessagingCenter.Send(Element, MessageCenterKeys.CameraSelectedForPlayback, camera);
		}
    }
}
