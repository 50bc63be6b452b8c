/*
 * Answers MobileUpdateStatusCommand by posting the device info to the update-status endpoint. It
 * blocks until the request completes, then returns whatever response the callback captured.
 */
using Envoc.Core.Common.Commands;
using DALDAREX.Viewer.Common.Features.MobileConfiguration;
using DALDAREX.Viewer.Mobile.Shared.Network;

namespace DALDAREX.Viewer.Mobile.Shared.Features.MobileConfiguration
{
    public class MobileUpdateStatusCommandHandler : ICommandHandler<MobileUpdateStatusCommand, MobileUpdateStatusResult>
    {
        private readonly IApiService apiService;

        public MobileUpdateStatusCommandHandler(IWebApiService apiService)
        {
            this.apiService = apiService;
        }

        public CommandResultBase<MobileUpdateStatusResult> Execute(MobileUpdateStatusCommand command)
        {
            CommandResultBase<MobileUpdateStatusResult> result = null;
            // Wait makes Execute synchronous. The result stays null if the callback never runs.
            apiService.Post<CommandResultBase<MobileUpdateStatusResult>>("mobile-configuration/update-status", command.DeviceInfo, response =>
            {
                result = response;
            }).Wait();

            return result;
        }
    }
}
