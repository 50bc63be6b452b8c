/*
 * Reports a screen-shield violation by posting the command to "stream-shield/violation" and
 * blocking until the post completes. It returns a new, empty CommandResultBase no matter what the
 * server answered.
 */
using Envoc.Core.Common.Commands;
using DALDAREX.Viewer.Mobile.Shared.Helpers;
using DALDAREX.Viewer.Mobile.Shared.Network;
using DALDAREX.Viewer.Mobile.Shared.Features.Dashboard;
using Xamarin.Forms;

namespace DALDAREX.Viewer.Mobile.Shared.Features.ScreenShield
{
    public class SendScreenShieldCommandHandler : ICommandHandler<SendScreenShieldCommand>
    {
        private readonly IApiService apiService;

        public SendScreenShieldCommandHandler(IWebApiService apiService)
        {
            this.apiService = apiService;
        }

        public CommandResultBase Execute(SendScreenShieldCommand command)
        {
            this.apiService.Post("stream-shield/violation", command).Wait();

            return new CommandResultBase();
        }
    }
}
