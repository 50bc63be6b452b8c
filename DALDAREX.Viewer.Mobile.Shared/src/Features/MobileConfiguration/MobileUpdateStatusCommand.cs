/*
 * Mediator command that wraps the device information for the server's update-status check. Its
 * result type is MobileUpdateStatusResult.
 */
using Envoc.Core.Common.Commands;
using DALDAREX.Viewer.Common.Features.MobileConfiguration;

namespace DALDAREX.Viewer.Mobile.Shared.Features.MobileConfiguration
{
    public class MobileUpdateStatusCommand : ICommand<MobileUpdateStatusResult>
    {
        public MobileUpdateStatusCommand(MobileUpdateStatusRequest deviceInfo)
        {
            DeviceInfo = deviceInfo;
        }

        public MobileUpdateStatusRequest DeviceInfo { get; set; }
    }
}
