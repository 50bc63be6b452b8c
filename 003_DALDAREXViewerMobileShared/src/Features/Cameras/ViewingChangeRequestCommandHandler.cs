using Envoc.Core.Common.Commands;
using DALDAREX.Viewer.Mobile.Shared.Network;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Cameras {
	public class ViewingChangeRequestCommand : ICommand {
		public string CenterName { get; set; }
		public string FullName { get; set; }
		public string Classes { get; set; }
	}

	public class ViewingChangeRequestCommandHandler : ICommandHandler<ViewingChangeRequestCommand> {
		private readonly IApiService apiService;

		public ViewingChangeRequestCommandHandler(IWebApiService apiService) {
			this.apiService = apiService;
		}

		/// <summary>
		/// Sends the change request as a post and waits for it; no response data is read, so the
		/// returned result never carries errors.
		/// </summary>
		public CommandResultBase Execute(ViewingChangeRequestCommand command) {
			apiService.Post("email/viewing-change-request", command, () => { }).Wait();

			return new CommandResultBase();
		}
	}
}
