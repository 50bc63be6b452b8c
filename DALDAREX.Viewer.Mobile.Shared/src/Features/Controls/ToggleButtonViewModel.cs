/*
 * Backs a toggle button: each tap flips or forces selection, updates the derived colors and
 * broadcasts ToggleButtonToggled.
 */
using DALDAREX.Viewer.Mobile.Shared.Helpers;
using Xamarin.Forms;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Controls {
	public class ToggleButtonViewModel : BaseViewModel {
		private bool isSelected;

		public ToggleButtonViewModel(Mediator.IAsyncMediator mediator) : base(mediator) {
			ToggleCommand = new Command(ToggleButtonAction);
		}

		public Command ToggleCommand { get; set; }
		public bool Untogglable { get; set; }

		public bool IsSelected {
			get => isSelected;
			set {
				isSelected = value;
				OnPropertyChanged(nameof(IsSelected));
				// TextColor and BackgroundColor derive from IsSelected, so their bindings must be
				// notified here too.
				OnPropertyChanged(nameof(TextColor));
				OnPropertyChanged(nameof(BackgroundColor));
			}
		}

		public Color TextColor => IsSelected ? Color.White : Color.Black;
		public Color BackgroundColor => IsSelected ? Colors.Purple : Colors.LightGrey;

		private void ToggleButtonAction() {
			// An untogglable button can only be selected by a tap; tapping it again keeps it
			// selected.
			if (Untogglable) {
				IsSelected = true;
			}
			else {
				IsSelected = !IsSelected;
			}
			MessagingCenter.Send(this, MessageCenterKeys.ToggleButtonToggled);
		}
	}
}
