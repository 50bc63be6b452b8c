using Envoc.Core.Common.Commands;
using Xamarin.Forms;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Alerts
{
    /// <summary>
    /// Hands the alert to whichever page is subscribed; that page shows it on the main thread.
    /// </summary>
    public class ShowAlertViewCommandHandler : ICommandHandler<ShowAlertViewCommand>
    {
        public CommandResultBase Execute(ShowAlertViewCommand command)
        {
            MessagingCenter.Send(this, MessageCenterKeys.ShowAlertView, command);
            return new CommandResultBase();
        }
    }
}
