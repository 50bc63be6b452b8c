using System;
using System.Collections.Generic;
using DALDAREX.Viewer.Common.Features.Cameras;
using DALDAREX.Viewer.Mobile.Shared.Features.Navigation;
using Xamarin.Forms;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Video
{
    /// <summary>
    /// The video area and camera strip, drawn by the platform renderer. It passes the cameras and
    /// page visits on to the renderer and reports orientation changes.
    /// </summary>
    public class VideoPlayerPageContentView : ContentView
    {
        Orientation? orientation;

        public event Action<List<Camera>> OnCamerasAdded;
        public event EventHandler OnNavigateAway;
        public event EventHandler OnNavigateTo;

        public void AddCameras(List<Camera> cameras)
        {
            OnCamerasAdded?.Invoke(cameras);
        }

        public void NavigateAway()
        {
            OnNavigateAway?.Invoke(this, EventArgs.Empty);
        }

        public void NavigateTo()
        {
            OnNavigateTo?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            var newOrientation = width > height ? Orientation.Landscape : Orientation.Portrait;
            if (width > 0 && height > 0 && newOrientation != orientation)
            {
                orientation = newOrientation;
                MessagingCenter.Send(this, MessageCenterKeys.OrientationChanged, newOrientation);
            }
        }
    }
}
