/*
 * Supplies the rows of the camera list. RecyclerViewAdapter inflates camera_list_item rows through
 * CameraViewHolder, binds each row's thumbnail and room name by position, and raises ItemClick
 * with the tapped camera. The click path runs from the row view's Click handler in the holder,
 * through the adapter's OnClick callback passed in at holder creation, to the ItemClick event.
 * ScrollRecyclerView is a RecyclerView that exposes the protected vertical and horizontal
 * scroll-offset computations as public methods.
 */
using Android.Support.V7.Widget;
using Android.Support.V7.Widget.Helper;
using Android.Views;
using Android.Widget;
using DALDAREX.Viewer.Common.Features.Cameras;
using DALDAREX.Viewer.Mobile.Shared.Configuration;
using DALDAREX.Viewer.Mobile.Shared.Features.Cameras;
using FFImageLoading;
using System;
using System.Collections.Generic;

namespace DALDAREX.Viewer.Mobile.Droid.Features.Cameras
{
    public class ScrollRecyclerView : Android.Support.V7.Widget.RecyclerView
    {
        public ScrollRecyclerView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
        public ScrollRecyclerView(global::Android.Content.Context context, global::Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }
        public ScrollRecyclerView(global::Android.Content.Context context, global::Android.Util.IAttributeSet attrs) : base(context, attrs)
        {
        }
        public ScrollRecyclerView(global::Android.Content.Context context) : base(context)
        {
        }

        /// <summary>
        /// Makes RecyclerView's protected ComputeVerticalScrollOffset callable from outside the
        /// class.
        /// </summary>
        public int GetVerticalScrollOffset()
        {
            return base.ComputeVerticalScrollOffset();
        }

        public int GetHorizontalScrollOffset()
        {
            base.ComputeHorizontalScrollOffset();
            return base.ComputeHorizontalScrollOffset();
        }
    }

    public class RecyclerViewAdapter : Android.Support.V7.Widget.RecyclerView.Adapter
    {
        private readonly Android.Content.Context context;
        /// <summary>
        /// Not readonly so SetItems can swap the list; ItemCount, binding and clicks all index
        /// whichever list is current.
        /// </summary>
        private List<Camera> cameras;

        public RecyclerViewAdapter(Android.Content.Context context, List<Camera> cameras)
        {
            this.context = context;
            this.cameras = cameras;
        }

        /// <summary>
        /// Only replaces the reference; nothing here tells the RecyclerView to rebind, so rows
        /// change once the adapter is next queried.
        /// </summary>
        public void SetItems(List<Camera> cameras) 
        {
            this.cameras = cameras;
        }

        public event EventHandler<Camera> ItemClick;

        public override Android.Support.V7.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // attachToRoot is false because the RecyclerView attaches the row itself; the holder
            // receives OnClick so taps can be mapped back to a camera.
            return new CameraViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.camera_list_item, parent, false), OnClick);
        }

        public override void OnBindViewHolder(Android.Support.V7.Widget.RecyclerView.ViewHolder holder, int position)
        {
            var vh = holder as CameraViewHolder;


            var camera = cameras[position];

            if (!string.IsNullOrEmpty(camera.ThumbnailUrl))
            {
                // Relative URLs are resolved against AppSettings.SoapBaseUrl by standard Uri
                // rules, where "../" climbs one segment above the base's directory. The absolute
                // result is written back into the camera, so later binds of the same camera skip
                // this branch.
                if (camera.ThumbnailUrl.StartsWith("../"))
                {
                    camera.ThumbnailUrl = new Uri(new Uri(AppSettings.SoapBaseUrl), camera.ThumbnailUrl).AbsoluteUri;
                }

                // FFImageLoading fetches the image asynchronously and places it into the holder's
                // image view.
                ImageService.Instance.LoadUrl(camera.ThumbnailUrl).Into(vh.Image);
            }
            else
            {
                // A recycled holder would otherwise keep the previous camera's thumbnail.
                vh.Image.SetImageBitmap(null);
            }

            vh.CameraName.Text = camera.RoomName;
        }

        /// <summary>
        /// Read from the current list on each call, so a list set through SetItems is counted at
        /// once.
        /// </summary>
        public override int ItemCount => cameras.Count;

        private void OnClick(int position)
        {
            ItemClick?.Invoke(this, cameras[position]);
        }
    }
    public class CameraViewHolder : Android.Support.V7.Widget.RecyclerView.ViewHolder
    {
        public FFImageLoading.Views.ImageViewAsync Image { get; private set; }
        public Android.Widget.TextView CameraName { get; private set; }

        public CameraViewHolder(View itemView, Action<int> clickListener)
            : base(itemView)
        {
            Image = itemView.FindViewById<FFImageLoading.Views.ImageViewAsync>(Resource.Id.cameraThumbnailImageView);
            CameraName = itemView.FindViewById<TextView>(Resource.Id.cameraNameTextView);

            // AdapterPosition is read when the tap happens, not when the row is bound, so a
            // recycled holder reports the position it currently shows.
            itemView.Click += (sender, e) => clickListener(base.AdapterPosition);
        }
    }
}
