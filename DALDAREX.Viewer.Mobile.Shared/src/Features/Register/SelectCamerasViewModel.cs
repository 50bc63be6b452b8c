/*
 * Drives the camera selection step of registration: it loads the chosen client's cameras, filters
 * them by room name and submits the registration with the selected camera IDs. Setting
 * RegisterUserCommand starts the load, which fills Cameras and then FilteredCameras. Camera
 * selection messages make DoneText and DoneBackgroundColor re-evaluate. DoneClicked ignores taps
 * until a camera is selected; otherwise it stores the IDs on the command, runs it through the
 * mediator behind a loading dialog, and then shows the errors or raises RegistrationComplete.
 */
using Envoc.Core.Common.Extensions;
using Envoc.Core.Common.Mediator;
using DALDAREX.Viewer.Common.Features.Cameras;
using DALDAREX.Viewer.Common.Features.Registration;
using DALDAREX.Viewer.Mobile.Shared.Extensions;
using DALDAREX.Viewer.Mobile.Shared.Helpers;
using DALDAREX.Viewer.Mobile.Shared.Mediator;
using DALDAREX.Viewer.Mobile.Shared.PlatformServices;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using MvvmHelpers;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Register
{
	public class SelectCamerasViewModel : BaseViewModel
	{
		private ObservableRangeCollection<CameraViewModel> filteredCameras;
		private ObservableCollection<CameraViewModel> cameras;
		private RegisterUserCommand registerUserCommand;
		private readonly IAlertView alertView;
		private string filterText = String.Empty;

		public SelectCamerasViewModel(IAsyncMediator mediator, IAlertView alertView) : base(mediator)
		{
            this.alertView = alertView;   
			this.filteredCameras = new ObservableRangeCollection<CameraViewModel>();
			this.cameras = new ObservableCollection<CameraViewModel>();
			
			this.CompleteRegistrationCommand = new Command(async (x) => await this.DoneClicked());
			// Filtering runs only when this command executes; setting FilterText alone does not
			// refresh the list.
			this.FilterCommand = new Command(this.Filter);

			// Any CameraViewModel sending CameraSelectionChanged triggers the refresh, whether or
			// not it is in Cameras.
			MessagingCenter.Subscribe<CameraViewModel, CameraViewModel>(this, MessageCenterKeys.CameraSelectionChanged, (sender, selectedCamera) =>
			{
				this.CameraSelectionChanged(selectedCamera);
			});
		}

		public event EventHandler RegistrationComplete;
                
		public Command CompleteRegistrationCommand { get; set; }

		public Command FilterCommand { get; }

		public string FilterText
		{
			get
			{
				return this.filterText;
			}
			set
			{
				this.filterText = value;
				this.OnPropertyChanged(nameof(FilterText));
			}
		}

		public RegisterUserCommand RegisterUserCommand
		{
			get
			{
				return this.registerUserCommand;
			}
			set
			{
				this.registerUserCommand = value;
				// The load starts without being awaited, so Cameras fills in later; Client must
				// already be set, since the query reads its ID.
				this.GetCameras();
			}
		}

		public ObservableRangeCollection<CameraViewModel> FilteredCameras 
		{
			get
			{
				return this.filteredCameras;
			}
			set
			{
				this.filteredCameras = value;
				this.OnPropertyChanged(nameof(FilteredCameras));
			}
		}

		public ObservableCollection<CameraViewModel> Cameras
		{
			get
			{
				return this.cameras;
			}
			set
			{
				this.cameras = value;
				this.OnPropertyChanged(nameof(Cameras));
			}
		}
		
		/// <summary>
		/// Computed on each read with no backing field, so bindings see a change only when
		/// CameraSelectionChanged announces it.
		/// </summary>
		public string DoneText
		{
			get
            {
                return Cameras.Any(x => x.IsSelected) ? "Done" : "Select Above";
			}
		}

        public Color DoneBackgroundColor
        {
            get
            {
                return Cameras.Any(x => x.IsSelected) ? Colors.Purple : Colors.LightGrey;
            }
        }
               
		private async void GetCameras()
        {
            var cameras = await this.Mediator.RequestAsync(new GetCamerasForClientQuery(RegisterUserCommand.Client.Id));

			foreach (Camera camera in cameras)
			{
				Cameras.Add(new CameraViewModel(Mediator) { Id = camera.Id, RoomName = camera.RoomName });
			}

			Filter();
		}

        /// <summary>
        /// The camera passed in is not used; only the two derived properties are re-announced.
        /// </summary>
        private void CameraSelectionChanged(CameraViewModel selectedCamera)
        {
            OnPropertyChanged(nameof(DoneText));
            OnPropertyChanged(nameof(DoneBackgroundColor));
        }

		private void Filter()
		{
			// The match is a case-insensitive substring check on the trimmed filter. For example,
			// "  Bab " matches "Baby Room". Cameras with no room name never match, and an empty or
			// null filter matches every named room.
			var filteredRooms = Cameras.Where(x => x.RoomName?.ToLower().Contains(FilterText?.Trim().ToLower() ?? string.Empty) ?? false);

			// ReplaceRange swaps the old matches for the new ones in one update; no match leaves
			// the list empty.
			FilteredCameras.ReplaceRange(filteredRooms);
		}

		private async Task DoneClicked()
		{
            // With nothing selected DoneText reads "Select Above" and a tap here does nothing.
            if (!Cameras.Any(x => x.IsSelected))
			{
				return;
			}

            // The IDs overwrite any earlier selection on the shared command, so a retry after an
            // error sends the current picks; cameras 3 and 7 give [3, 7].
            RegisterUserCommand.SelectedCameraIds = Cameras.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                        
			await SubmitRegistration();
		}
				
		private async Task SubmitRegistration()
		{
			DialogService.ShowLoading("Submitting Registration");

			var result = await Mediator.ExecuteAsync(RegisterUserCommand);
			
            DialogService.HideLoading();

			// On errors RegistrationComplete is not raised, so the page stays open for another
			// attempt.
			if (result.HasErrors)
			{
				alertView.ShowError(result.Errors.ToErrorString(), "OK");

				return;
			}

			RegistrationComplete?.Invoke(this, null);
		}
	}
}
