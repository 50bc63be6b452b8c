/*
 * Represents one selectable camera cell. A tap toggles IsSelected, refreshes the two computed
 * colour properties and broadcasts the instance through MessagingCenter under
 * CameraSelectionChanged so that listeners can react. Unselect clears the selection and refreshes
 * the colours but sends no message. RoomName passes through ConvertNullToEmptyString before it is
 * stored.
 */
using DALDAREX.Viewer.Mobile.Shared.Helpers;
using DALDAREX.Viewer.Mobile.Shared.Mediator;
using Xamarin.Forms;
using Envoc.Core.Common.Extensions;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Register
{
    public class CameraViewModel : BaseViewModel
    {
        private bool isSelected;
        private string roomName = string.Empty;

        public CameraViewModel(IAsyncMediator mediator) : base(mediator)
        {
            this.CellClickedCommand = new Command(CellClicked);
        }

        public Command CellClickedCommand { get; set; }

        /// <summary>
        /// Plain property with no change notification.
        /// </summary>
        public string Id { get; set; }

        public string RoomName
        {
            get
            {
                return this.roomName;
            }
            set
            {
                this.roomName = value.ConvertNullToEmptyString();
                this.OnPropertyChanged(nameof(this.RoomName));
            }
        }

        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }

            set
            {
                this.isSelected = value;
                this.OnPropertyChanged(nameof(this.IsSelected));
            }
        }

        /// <summary>
        /// Computed from IsSelected. The IsSelected setter notifies only itself, so any code that
        /// changes IsSelected must also raise BackgroundColor and BubbleBackgroundColor, as
        /// Unselect and CellClicked do.
        /// </summary>
        public Color BackgroundColor
        {
            get
            {
                return this.IsSelected ? Colors.LightYellow : Color.White;
            }
        }

        public Color BubbleBackgroundColor
        {
            get
            {
                return this.IsSelected ? Color.Aqua : Color.White;
            }
        }

        public void Unselect()
        {
            this.IsSelected = false;
            this.OnPropertyChanged(nameof(this.BackgroundColor));
            this.OnPropertyChanged(nameof(this.BubbleBackgroundColor));
        }


        private void CellClicked()
        {
            this.IsSelected = !this.IsSelected;

            this.OnPropertyChanged(nameof(this.BackgroundColor));
            this.OnPropertyChanged(nameof(this.BubbleBackgroundColor));

            // Sent after the colours are refreshed. The instance is passed both as sender and as
            // payload, so a subscriber can tell which camera changed and read its new IsSelected.
            MessagingCenter.Send(this, MessageCenterKeys.CameraSelectionChanged, this);
        }
    }
}
