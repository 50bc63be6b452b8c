/*
 * Shows one available room as a list cell, with its name, a thumbnail and a select toggle image.
 * AvailableRoom is set through the bindable property, and Bind must then be called to copy the
 * room's values into the named controls. Tapping the toggle flips the room's IsSelected flag,
 * swaps the icon, hides the thumbnail while the room is selected and broadcasts
 * RoomSelectionChanged.
 */
using System;
using DALDAREX.Viewer.Mobile.Shared.Configuration;
using DALDAREX.Viewer.Mobile.Shared.Features.Support;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Controls
{
    public partial class RoomRequestViewCell : ViewCell
    {
        public static readonly BindableProperty AvailableRoomProperty =
            BindableProperty.Create(nameof(AvailableRoom), typeof(AvailableRoomViewModel), typeof(RoomRequestViewCell));
        public AvailableRoomViewModel AvailableRoom
        {
            get => (AvailableRoomViewModel)GetValue(AvailableRoomProperty);
            set => SetValue(AvailableRoomProperty, value);
        }

        public RoomRequestViewCell()
        {
            BindingContext = this;
            InitializeComponent();
            btnSelectRoom.GestureRecognizers.Add(new TapGestureRecognizer() { Command = new Command(BtnClassroom_Clicked) });
        }

        /// <summary>
        /// Requires AvailableRoom to be set beforehand, since every line here reads from it.
        /// </summary>
        public void Bind()
        {
            lblRoomName.Text = AvailableRoom.RoomName;

            // A relative value such as "thumbs/a.png" is resolved against
            // AppSettings.BaseImagesUrl, while an absolute URL is used as it is.
            if (!Uri.TryCreate(AvailableRoom.ThumbnailUrl, UriKind.Absolute, out var thumbnailUri))
            {
                thumbnailUri = new Uri(new Uri(AppSettings.BaseImagesUrl), AvailableRoom.ThumbnailUrl);
            }

            btnThumbnail.Source = ImageSource.FromUri(thumbnailUri);
            btnSelectRoom.Source = AvailableRoom.IsSelected ? "Room_Request_Selected.png" : "Room_Request_Unselected.png";
            btnThumbnail.IsVisible = !AvailableRoom.IsSelected;
        }

        protected void BtnClassroom_Clicked()
        {
            AvailableRoom.IsSelected = !AvailableRoom.IsSelected;
            btnSelectRoom.Source = AvailableRoom.IsSelected ? "Room_Request_Selected.png" : "Room_Request_Unselected.png";
            btnThumbnail.IsVisible = !AvailableRoom.IsSelected;
            // The sender is this cell, so subscribers can read its AvailableRoom.
            MessagingCenter.Send(this, MessageCenterKeys.RoomSelectionChanged);
        }
    }
}
