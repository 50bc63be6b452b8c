/*
 * Posts a camera access request to the SOAP service and waits for it, ignoring any response.
 */
using Envoc.Core.Common.Commands;
using DALDAREX.Viewer.Common.Features.Cameras;
using DALDAREX.Viewer.Mobile.Shared.Network;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Cameras {
	public class RequestCameraAccessCommandHandler : ICommandHandler<RequestCameraAccessCommand> {
		private readonly ISoapApiService apiService;

		public RequestCameraAccessCommandHandler(ISoapApiService apiService) {
			this.apiService = apiService;
		}
		public CommandResultBase Execute(RequestCameraAccessCommand command) {
			// The callback does nothing; Execute returns a new result once the post finishes.
			apiService.Post("RequestCameraAccess", command, () => { }).Wait();

			return new CommandResultBase();
		}
	}
}
