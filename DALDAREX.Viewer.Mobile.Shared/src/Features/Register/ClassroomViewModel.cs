/*
 * Models a classroom tile whose command toggles IsSelected and swaps ImageSource between the
 * selected and unselected image file names. IsSelected raises no notification, so bindings see a
 * selection change only through ImageSource. The constructor starts every instance unselected with
 * the unselected image.
 */
using DALDAREX.Viewer.Mobile.Shared.Helpers;
using DALDAREX.Viewer.Mobile.Shared.Mediator;
using Xamarin.Forms;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Register
{
    public class ClassroomViewModel : BaseViewModel
    {
        private const string unselectedImageSource = "unselected_classroom.png";
        private const string selectedImageSource = "selected_classroom.png";

        private string imageSource = string.Empty;
        private string roomName = string.Empty;

        public ClassroomViewModel(IAsyncMediator mediator) : base(mediator)
        {
            // Goes through the setter so that the first image is notified and matches IsSelected
            // starting false.
            this.ImageSource = ClassroomViewModel.unselectedImageSource;

            this.SelectClassroomCommand = new Command(ToggleClassroomSelected);
        }
        
        public Command SelectClassroomCommand { get; set; }

        /// <summary>
        /// Auto-property with no notification; setting it directly leaves ImageSource unchanged.
        /// </summary>
        public bool IsSelected { get; set; }

        public string ImageSource
        {
            get
            {
                return this.imageSource;
            }
            set
            {
                this.imageSource = value;
                this.OnPropertyChanged(nameof(this.ImageSource));
            }
        }

        public string RoomName
        {
            get
            {
                return this.roomName;
            }
            set
            {
                this.roomName = value;
                this.OnPropertyChanged(nameof(this.RoomName));
            }
        }

        public void ToggleClassroomSelected()
        {
            this.IsSelected = !this.IsSelected;
            // IsSelected is flipped first, so the image follows the new state: false becomes true
            // and selected_classroom.png.
            this.ImageSource = this.IsSelected ? selectedImageSource : unselectedImageSource;
        }
    }
}
