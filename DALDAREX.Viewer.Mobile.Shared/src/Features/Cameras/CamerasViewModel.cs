/*
 * Exposes the cached user's cameras, sorted by room name, as an observable collection for binding.
 */
using System.Collections.ObjectModel;
using Envoc.Core.Common.Commands;
using System.Linq;
using DALDAREX.Viewer.Common.Features.Cameras;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Cameras
{
	public class CamerasViewModel : BaseViewModel {
		private ObservableCollection<Camera> cameras;

		public CamerasViewModel(Mediator.IAsyncMediator mediator) : base(mediator) { }

		public ObservableCollection<Camera> Cameras {
			get => cameras;
			set {
				cameras = value;
				OnPropertyChanged(nameof(Cameras));
			}
		}

		/// <summary>
		/// Replaces the whole collection so the setter raises a change notification; rooms B, A, C
		/// come out as A, B, C.
		/// </summary>
		public void LoadCameras() {
			IsBusy = true;

			var orderedList = App.CurrentUserState.Cameras.OrderBy(x => x.RoomName);
			Cameras = new ObservableCollection<Camera>(orderedList);

			IsBusy = false;
		}
	}
}
