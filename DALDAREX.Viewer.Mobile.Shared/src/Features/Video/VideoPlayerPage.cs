/*
 * Lays the content view over the whole page with the support panel on top near the bottom edge,
 * and attaches a StyledAlertView to the same layout. While shown, the page turns
 * ShowAlertViewCommand messages into alerts on the main thread. Each appearance raises the content
 * view's navigate-to event, loads cameras through the view model and passes on a copy of the list.
 * Disappearing stops the listening and raises navigate-away.
 */
using System.Linq;
using DALDAREX.Viewer.Mobile.Shared.Features.Alerts;
using DALDAREX.Viewer.Mobile.Shared.Features.Cameras;
using DALDAREX.Viewer.Mobile.Shared.Features.Controls;
using DALDAREX.Viewer.Mobile.Shared.Features.Support;
using Xamarin.Forms;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Video
{
    /// <summary>
    /// The dashboard's detail page: the video with the user's cameras, and the support panel that
    /// slides up from the bottom.
    /// </summary>
    public class VideoPlayerPage : ContentPage
    {
        readonly CamerasViewModel viewModel;
        readonly VideoPlayerPageContentView contentView = new VideoPlayerPageContentView();
        readonly StyledAlertView alertView;

        public VideoPlayerPage(CamerasViewModel viewModel)
        {
            this.viewModel = viewModel;

            var layout = new RelativeLayout();
            // Added first, so the support panel added after it draws on top of the video.
            layout.Children.Add(contentView, Constraint.Constant(0), Constraint.Constant(0), Constraint.RelativeToParent((parent) => parent.Width), Constraint.RelativeToParent((parent) => parent.Height));
            // Only the support panel's tab shows until it is slid up by its own height.
            layout.Children.Add(new SupportView(), Constraint.Constant(0), Constraint.RelativeToParent((parent) => parent.Height - 50), Constraint.RelativeToParent((parent) => parent.Width), Constraint.RelativeToParent((parent) => parent.Height * 0.7));
            Content = layout;

            alertView = new StyledAlertView(layout);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            MessagingCenter.Subscribe<ShowAlertViewCommandHandler, ShowAlertViewCommand>(this, MessageCenterKeys.ShowAlertView, (sender, command) =>
            {
                // The message may arrive off the main thread, and views may only change on it.
                Device.BeginInvokeOnMainThread(() => alertView.Show(command.Title, command.Message, command.CancelTitle, command.CancelAction));
            });

            contentView.NavigateTo();
            viewModel.LoadCameras();
            // ToList passes a snapshot of Cameras as it stands once LoadCameras returns.
            contentView.AddCameras(viewModel.Cameras.ToList());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            MessagingCenter.Unsubscribe<ShowAlertViewCommandHandler, ShowAlertViewCommand>(this, MessageCenterKeys.ShowAlertView);
            contentView.NavigateAway();
        }
    }
}
