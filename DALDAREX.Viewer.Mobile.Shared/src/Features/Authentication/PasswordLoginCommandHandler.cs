/*
 * Signs in with a username and password against the web API's account/login endpoint and returns
 * the converted result.
 */
using Envoc.Core.Common.Commands;
using DALDAREX.Viewer.Common.Features.Authentication;
using DALDAREX.Viewer.Mobile.Shared.Extensions;
using DALDAREX.Viewer.Mobile.Shared.Network;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Authentication
{
	public class PasswordLoginCommand : ICommand<PasswordSignInResult>
	{
		public string Username { get; set; }
		public string Password { get; set; }
	}

	public class PasswordLoginCommandHandler : ICommandHandler<PasswordLoginCommand, PasswordSignInResult> {
		private readonly IApiService apiService;

		public PasswordLoginCommandHandler(IWebApiService apiService) {
			this.apiService = apiService;
		}

		/// <summary>
		/// Blocks on the post with Wait; the result stays null if the callback never runs, and
		/// otherwise holds the API result converted by AsResult.
		/// </summary>
		public CommandResultBase<PasswordSignInResult> Execute(PasswordLoginCommand request) {
			CommandResultBase<PasswordSignInResult> result = null;
			apiService.Post<ApiResult<PasswordSignInResult>>("account/login", request, (response) => {
				result = response.AsResult();
			}).Wait();

			return result;
		}
	}
}
