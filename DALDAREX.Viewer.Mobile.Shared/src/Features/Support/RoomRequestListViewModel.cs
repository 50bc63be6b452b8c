/*
 * Loads the rooms available at the current user's center, marks the ones the user already has, and
 * lets the user filter them by text and send a room request that is limited to one a day.
 * OnAppearing fills Cameras only once; later appearances just apply the filter again.
 * FilteredCameras is the part of Cameras the list shows. Selection messages from each
 * CameraViewModel refresh the Done button properties. DoneClicked asks the throttle service before
 * calling SubmitCameraRequest, then raises RequestSubmitted or ShowAlreadySubmittedMessage for the
 * page to handle.
 */
using Envoc.Core.Common.Extensions;
using DALDAREX.Viewer.Common.Features.Cameras;
using DALDAREX.Viewer.Common.Features.Support;
using DALDAREX.Viewer.Mobile.Shared.Features.Cameras;
using DALDAREX.Viewer.Mobile.Shared.Features.Register;
using DALDAREX.Viewer.Mobile.Shared.Helpers;
using DALDAREX.Viewer.Mobile.Shared.Mediator;
using DALDAREX.Viewer.Mobile.Shared.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using DALDAREX.Viewer.Mobile.Shared.Extensions;
using Xamarin.Forms;
using MvvmHelpers;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Support
{
    public class RoomRequestListViewModel : BaseViewModel
    {
        /// <summary>
        /// Holds the rooms that match FilterText, and Filter swaps its contents with ReplaceRange
        /// in one batch instead of item by item.
        /// </summary>
        private ObservableRangeCollection<CameraViewModel> filteredCameras;
        /// <summary>
        /// Holds every loaded room. OnAppearing skips loading when this has any items, because the
        /// loading loop appends and would otherwise add duplicates.
        /// </summary>
        private ObservableCollection<CameraViewModel> cameras;
        private string filterText = string.Empty;
        private readonly ISupportRequestThrottleService supportRequestThrottleService;

        public event EventHandler RequestSubmitted;
        public event EventHandler ShowAlreadySubmittedMessage;

        public RoomRequestListViewModel(IAsyncMediator mediator, ISupportRequestThrottleService supportRequestThrottleService)
            : base(mediator)
        {
            this.supportRequestThrottleService = supportRequestThrottleService;
            filteredCameras = new ObservableRangeCollection<CameraViewModel>();
            cameras = new ObservableCollection<CameraViewModel>();
            DoneCommand = new Command(async () => await DoneClicked());
            FilterCommand = new Command(Filter);

            // The message arrives with the camera that changed. The handler ignores that camera
            // and only asks the view to read the Done properties again.
            MessagingCenter.Subscribe<CameraViewModel, CameraViewModel>(this, MessageCenterKeys.CameraSelectionChanged, (sender, selectedCamera) => CameraSelectionChanged(selectedCamera));
        }

        public Command DoneCommand { get; }
        public Command FilterCommand { get; }

        /// <summary>
        /// Setting this does not filter by itself. The view has to run FilterCommand for
        /// FilteredCameras to change.
        /// </summary>
        public string FilterText
        {
            get { return filterText; }
            set
            {
                filterText = value;
                OnPropertyChanged(nameof(FilterText));
            }
        }

        public async Task OnAppearing()
        {
            // Rooms are already loaded, so the current FilterText is applied again and nothing is
            // fetched.
            if (Cameras.Any())
            {
                Filter();
                return;
            }

            IsBusy = true;
            DialogService.ShowLoading("Loading Cameras");

            try
            {
                // The user's current cameras are used only to preselect the rooms whose Id they
                // match.
                var usersCams = App.CurrentUserState.Cameras.OrderBy(x => x.RoomName).ToList();
                var user = await AccountService.GetAccountAsync();
                // Asks for the rooms of the user's center for this username.
                var cams = await Mediator.RequestAsync(new GetAvailableRoomsQuery(App.CurrentUserState.Center, user.Username));
                foreach (var camera in cams)
                {
                    // Each available room becomes a selectable entry. For example, if the user
                    // already has a camera with Id 7, room 7 starts selected.
                    Cameras.Add(new CameraViewModel(Mediator)
                    {
                        Id = camera.Id,
                        RoomName = camera.Name,
                        IsSelected = usersCams.Any(x => x.Id == camera.Id)
                    });
                }

                // Runs only when loading succeeds. After an exception the error is logged and
                // FilteredCameras is not refreshed here.
                Filter();
            }
            catch (Exception e)
            {
                App.Logger.LogException(e);
            }
            finally
            {
                // On both paths the loading dialog is hidden and IsBusy is cleared.
                DialogService.HideLoading();
                IsBusy = false;
            }
        }

        public ObservableRangeCollection<CameraViewModel> FilteredCameras
        {
            get { return filteredCameras; }
            set
            {
                filteredCameras = value;
                OnPropertyChanged(nameof(FilteredCameras));
            }
        }

        public ObservableCollection<CameraViewModel> Cameras
        {
            get { return cameras; }
            set
            {
                cameras = value;
                OnPropertyChanged(nameof(Cameras));
            }
        }

        /// <summary>
        /// Checks all of Cameras, not FilteredCameras, so a selected room hidden by the filter
        /// still turns the button to "Done".
        /// </summary>
        public string DoneText
        {
            get
            {
                if (!Cameras.Any(x => x.IsSelected))
                    return "Select Above";
                return "Done";
            }
        }

        public Color DoneBackgroundColor
        {
            get
            {
                if (!Cameras.Any(x => x.IsSelected))
                    return Colors.LightGrey;
                return Colors.Purple;
            }
        }

        /// <summary>
        /// Both Done properties are computed on read, so raising their change notices is all that
        /// is needed.
        /// </summary>
        private void CameraSelectionChanged(CameraViewModel selectedCamera)
        {
            OnPropertyChanged(nameof(DoneText));
            OnPropertyChanged(nameof(DoneBackgroundColor));
        }

        /// <summary>
        /// Matching is a case-insensitive substring test on the trimmed filter, so an empty or null
        /// filter shows every named room. A room with a null name never matches.
        /// </summary>
        private void Filter()
        {
            // For example, FilterText " pre " is trimmed and lowered to "pre", so it matches
            // "Pre-K" but not "Toddlers".
            FilteredCameras.ReplaceRange(
                Cameras.Where(x => x.RoomName?.ToLower().Contains(FilterText?.Trim().ToLower() ?? string.Empty) ?? false));
        }

        private async Task DoneClicked()
        {
            // With nothing selected the button does nothing, which matches its "Select Above"
            // text.
            if (!Cameras.Any(x => x.IsSelected))
                return;

            // CanSendRequest records today's date as soon as it returns true, so a request that
            // then fails to send gives the daily slot back.
            if (supportRequestThrottleService.CanSendRequest(SupportRequestType.RoomRequest))
            {
                if (!await SubmitCameraRequest())
                {
                    supportRequestThrottleService.ResetThrottle(SupportRequestType.RoomRequest);
                    return;
                }

                // The request was sent and today's slot stays used, so later taps the same day go
                // to ShowAlreadySubmittedMessage.
                RequestSubmitted?.Invoke(this, null);
                return;
            }

            // The throttle refused because a room request was already recorded for today.
            ShowAlreadySubmittedMessage?.Invoke(this, null);
        }

        /// <summary>
        /// Sends all selected room names joined by ", ", e.g. "Toddlers, Pre-K", together with the
        /// user's center and name, and tells whether the request was sent.
        /// </summary>
        private async Task<bool> SubmitCameraRequest()
        {
            // Returns false both when the result has errors and when an exception is caught, and
            // either one makes DoneClicked give the daily slot back.
            DialogService.ShowLoading("Submitting Camera Request");

            try
            {
                var currentUser = App.CurrentUserState;
                var selectedClasses = string.Join(", ", Cameras.Where(x => x.IsSelected).Select(x => x.RoomName));
                var command = new ViewingChangeRequestCommand
                {
                    CenterName = currentUser.Center,
                    FullName = currentUser.Name,
                    Classes = selectedClasses
                };

                var result = await Mediator.ExecuteAsync(command);
                return !result.HasErrors;
            }
            catch (Exception e)
            {
                App.Logger.LogException(e);
                return false;
            }
            finally
            {
                DialogService.HideLoading();
                // IsBusy is cleared here even though this method does not set it.
                IsBusy = false;
            }
        }
    }
}
