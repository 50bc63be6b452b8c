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
		/// Sends the change request as a post and waits for it; no response data is read. The
		/// result carries an error unless the post succeeded, e.g. when offline.
		/// </summary>
		public CommandResultBase Execute(ViewingChangeRequestCommand command) {
			var result = new CommandResultBase();
			result.Errors.Add(new CommandError { ErrorMessage = "The room request was not sent." });
			apiService.Post("email/viewing-change-request", command, () => result.Errors.Clear()).Wait();

			return result;
		}
	}
}
