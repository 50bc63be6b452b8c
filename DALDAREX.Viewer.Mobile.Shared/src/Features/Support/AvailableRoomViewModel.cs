/*
 * View model for one room offered for selection, with an id, a name and a thumbnail address. The
 * selection flag and both strings raise a property change on every set, and the string setters
 * turn null into an empty string, so bound views never get null.
 */
using Envoc.Core.Common.Extensions;
using DALDAREX.Viewer.Mobile.Shared.Mediator;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Support
{
    public class AvailableRoomViewModel : BaseViewModel
    {
        private bool isSelected;

        private string roomName = string.Empty;

        private string thumbnailUrl = string.Empty;

        public AvailableRoomViewModel(IAsyncMediator mediator) : base(mediator)
        {
        }

        /// <summary>
        /// Id raises no change notification, so set it before the item is bound.
        /// </summary>
        public int Id { get; set; }
        
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        public string RoomName
        {
            get => roomName;
            set
            {
                roomName = value.ConvertNullToEmptyString();
                OnPropertyChanged(nameof(RoomName));
            }
        }

        public string ThumbnailUrl
        {
            get => thumbnailUrl;
            set
            {
                thumbnailUrl = value.ConvertNullToEmptyString();
                OnPropertyChanged(nameof(ThumbnailUrl));
            }
        }
    }
}
