/*
 * Implements a slide-up support panel. Tapping btnAnimate toggles isExpanded, and so does an
 * OpenSupportMenu message from MenuPage while the panel is collapsed. Each toggle moves the view
 * up by its own height or back to zero. Each toggle also broadcasts TogglePortraitOrientationLock
 * with the new state, and an OrientationChanged message reporting landscape collapses an expanded
 * panel. Four buttons push the FAQ, support ticket, live chat and room request pages, resolved
 * from App.Container, onto the navigation stack. The header image, content offset and button
 * heights depend on App.ScreenHeight and App.ScreenWidth.
 */
using System;
using DALDAREX.Viewer.Mobile.Shared.Features.Dashboard;
using DALDAREX.Viewer.Mobile.Shared.Features.Navigation;
using DALDAREX.Viewer.Mobile.Shared.Features.Video;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Support
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SupportView
    {
        /// <summary>
        /// Starts false, matching a translation of zero; ToggleMenuExpanded is its only writer.
        /// </summary>
        private bool isExpanded;

        public SupportView()
        {
            InitializeComponent();

            // Only opens: when the panel is already expanded the message is ignored rather than
            // toggling it closed.
            MessagingCenter.Subscribe<MenuPage>(this, MessageCenterKeys.OpenSupportMenu, (sender) =>
            {
                if (!isExpanded)
                {
                    ToggleMenuExpanded();
                }
            });

            // Only closes: landscape while collapsed, or any portrait message, leaves the panel as
            // it is.
            MessagingCenter.Subscribe<VideoPlayerPageContentView, Orientation>(this, MessageCenterKeys.OrientationChanged, (videoPlayerPageContentView, orientation) =>
            {
                if(orientation == Orientation.Landscape && isExpanded)
                {
                    ToggleMenuExpanded();
                }
            });

            // The toggle tap works in both directions, unlike the two message handlers.
            this.btnAnimate.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(ToggleMenuExpanded)
            });

            // Each page is resolved from the container on every tap and pushed on this view's
            // Navigation.
            this.btnFAQ.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async x =>
                {
                    await this.Navigation.PushAsync(App.Container.GetInstance<FAQListingPage>());
                })
            });

            this.btnSupportTicket.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async x =>
                {
                    await this.Navigation.PushAsync(App.Container.GetInstance<SupportTicketPage>());
                })
            });

            this.btnLiveChat.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async x =>
                {
                    await this.Navigation.PushAsync(App.Container.GetInstance<LiveChatPage>());
                })
            });

            this.btnRoomRequest.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(async x =>
                {
                    await this.Navigation.PushAsync(App.Container.GetInstance<RoomRequestListPage>());
                })
            });

            // The same 750 threshold picks the header and the offset: a height of 800 gives the
            // tall header and a top offset of 56, while 700 gives the regular header and 33.
            this.imgSupportHeader.Source = App.ScreenHeight > 750 ? "Support_Header_Tall.png" : "Support_Header.png";
            // The stack starts at x 0 and the chosen y offset and takes the parent's full width
            // and height.
            this.relativeLayoutSupportContainer.Children.Add(this.stackLayoutSupportView,
                Constraint.Constant(0),
                Constraint.Constant(App.ScreenHeight > 750 ? 56 : 33),
                Constraint.RelativeToParent((parent) => parent.Width),
                Constraint.RelativeToParent((parent) => parent.Height));

            // Change the button height
            if (Device.RuntimePlatform == Device.Android && App.ScreenHeight > 650)
            {
                // All four buttons get the same value through the chained assignment.
                this.btnFAQ.HeightRequest = this.btnSupportTicket.HeightRequest = this.btnLiveChat.HeightRequest = this.btnRoomRequest.HeightRequest = 120;
            }

            // Runs after the Android check, so a device taller than 650 but no wider than 320 ends
            // with 60, not 120.
            if (App.ScreenWidth <= 320)
            {
                this.btnFAQ.HeightRequest = this.btnSupportTicket.HeightRequest = this.btnLiveChat.HeightRequest = this.btnRoomRequest.HeightRequest = 60;
            }
        }

        protected void ToggleMenuExpanded()
        {
            this.isExpanded = !this.isExpanded;

            // Height is read when the toggle happens. The 250 ms animation is not awaited, so the
            // message below is sent as the animation starts.
            this.TranslateTo(0, isExpanded ? -Height : 0, 250);

            // Sends true when the panel opens and false when it closes.
            MessagingCenter.Send(this, MessageCenterKeys.TogglePortraitOrientationLock, isExpanded);
        }
    }
}
