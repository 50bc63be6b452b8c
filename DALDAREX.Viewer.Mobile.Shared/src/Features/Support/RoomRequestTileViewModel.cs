/*
 * Runs the same room-request flow as the list view model, but over AvailableRoomViewModel tiles
 * that carry thumbnails, with no text filter. OnAppearing loads the rooms once. Selection changes
 * arrive as messages from RoomRequestViewCell and refresh the Done properties. DoneClicked claims
 * the daily room-request slot, sends the request, gives the slot back on failure, and raises
 * RequestAccessComplete or ShowAlreadySubmittedMessage for RoomRequestTilePage to show.
 */
using DALDAREX.Viewer.Mobile.Shared.Features.Cameras;
using DALDAREX.Viewer.Mobile.Shared.Features.Controls;
using DALDAREX.Viewer.Mobile.Shared.Helpers;
using DALDAREX.Viewer.Mobile.Shared.Mediator;
using DALDAREX.Viewer.Mobile.Shared.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using DALDAREX.Viewer.Common.Features.Cameras;
using DALDAREX.Viewer.Common.Features.Support;
using Xamarin.Forms;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Support
{
    public class RoomRequestTileViewModel : BaseViewModel
    {
        /// <summary>
        /// Kept so each AvailableRoomViewModel tile can be built with the same mediator.
        /// </summary>
        private readonly IAsyncMediator mediator;
        public event EventHandler RequestAccessComplete;
        public event EventHandler ShowAlreadySubmittedMessage;
        private ObservableCollection<AvailableRoomViewModel> availableRooms;
        private readonly ISupportRequestThrottleService supportRequestThrottleService;

        public Command RequestCameraAccessCommand { get; set; }

        public RoomRequestTileViewModel(IAsyncMediator mediator, ISupportRequestThrottleService supportRequestThrottleService) : base(mediator)
        {
            this.mediator = mediator;
            this.supportRequestThrottleService = supportRequestThrottleService;
            AvailableRooms = new ObservableCollection<AvailableRoomViewModel>();
            // The lambda discards the returned task; DoneClicked handles its own errors.
            RequestCameraAccessCommand = new Command(x => DoneClicked());
            // The cell that sent the message is ignored, and any room-selection message refreshes
            // the Done properties.
            MessagingCenter.Subscribe<RoomRequestViewCell>(this, MessageCenterKeys.RoomSelectionChanged, RoomSelectionChanged);
        }

        public async Task OnAppearing()
        {
            // Rooms are already loaded, and since nothing is filtered there is nothing else to
            // refresh.
            if (AvailableRooms.Any())
                return;

            IsBusy = true;

            DialogService.ShowLoading("Loading Cameras");

            try
            {
                // The user's current cameras serve only to preselect matching rooms.
                var usersCams = App.CurrentUserState.Cameras.OrderBy(x => x.RoomName).ToList();
                var user = await AccountService.GetAccountAsync();
                var cams = await Mediator.RequestAsync(new GetAvailableRoomsQuery(App.CurrentUserState.Center, user.Username));
                foreach (var camera in cams)
                {

                    // The tile's Id is the room Id converted to int, while preselection compares
                    // the unconverted Ids of the room and the user's cameras.
                    AvailableRooms.Add(new AvailableRoomViewModel(mediator)
                    {
                        Id = Convert.ToInt32(camera.Id),
                        RoomName = camera.Name,
                        ThumbnailUrl = camera.ThumbnailUrl,
                        IsSelected = usersCams.Any(x => x.Id == camera.Id)
                    });
                }
            }
            catch (Exception e)
            {
                // A failure here is only logged, so the page may show an empty or partial list.
                App.Logger.LogException(e);
            }
            finally
            {
                DialogService.HideLoading();
                IsBusy = false;
            }
        }

        public string DoneText
        {
            get
            {
                // Any selected tile turns the button text to "Done", and no selection gives
                // "Select Above".
                if (!AvailableRooms.Any(x => x.IsSelected))
                    return "Select Above";
                return "Done";
            }
        }

        public Color DoneBackgroundColor
        {
            get
            {
                if (!AvailableRooms.Any(x => x.IsSelected))
                    return Colors.LightGrey;
                return Colors.Purple;
            }
        }

        public ObservableCollection<AvailableRoomViewModel> AvailableRooms
        {
            get { return availableRooms; }
            set
            {
                availableRooms = value;
                OnPropertyChanged(nameof(AvailableRooms));
            }
        }

        /// <summary>
        /// Only the Done properties depend on selection, so only they are raised again.
        /// </summary>
        private void RoomSelectionChanged(RoomRequestViewCell viewCell)
        {
            OnPropertyChanged(nameof(DoneText));
            OnPropertyChanged(nameof(DoneBackgroundColor));
        }

        private async Task DoneClicked()
        {
            // With no tile selected the command does nothing and the throttle is not touched.
            if (!AvailableRooms.Any(x => x.IsSelected))
                return;

            // As with support tickets, the room-request throttle is reset when sending fails.
            if (supportRequestThrottleService.CanSendRequest(SupportRequestType.RoomRequest))
            {
                if (!await SubmitCameraRequest())
                {
                    supportRequestThrottleService.ResetThrottle(SupportRequestType.RoomRequest);
                    return;
                }

                // Success keeps today's slot claimed and tells the page to show its confirmation.
                RequestAccessComplete?.Invoke(this, null);
                return;
            }

            // Raised when a room request was already recorded today.
            ShowAlreadySubmittedMessage?.Invoke(this, null);
        }

        /// <summary>
        /// Sends the selected room names joined by ", " along with the user's center and name, and
        /// tells whether the request was sent.
        /// </summary>
        private async Task<bool> SubmitCameraRequest()
        {
            // Rooms are joined in AvailableRooms order. For example, selected "Infants" and
            // "Pre-K" give "Infants, Pre-K".
            DialogService.ShowLoading("Submitting Camera Request");

            try
            {
                var currentUser = App.CurrentUserState;
                var selectedClasses = string.Join(", ", AvailableRooms.Where(x => x.IsSelected).Select(x => x.RoomName));
                var command = new ViewingChangeRequestCommand
                {
                    CenterName = currentUser.Center,
                    FullName = currentUser.Name,
                    Classes = selectedClasses
                };

                var result = await Mediator.ExecuteAsync(command);
                // Any error in the result counts as a failure, so DoneClicked resets the throttle.
                return !result.HasErrors;
            }
            catch (Exception e)
            {
                App.Logger.LogException(e);
                // Exceptions are logged and reported as failure, so DoneClicked also gives the
                // slot back in this case.
                return false;
            }
            finally
            {
                DialogService.HideLoading();
                IsBusy = false;
            }
        }
    }
}
