/*
 * Logs in by fetching the user's configuration from the SOAP service and merging it into the
 * cached user state. It then signs in by password to load that user's cameras. The outer post is
 * blocked on with Wait, so Execute returns only after the state is saved.
 */
using Envoc.Core.Common.Commands;
using DALDAREX.Viewer.Common.Features.Authentication;
using DALDAREX.Viewer.Common.Features.Cameras;
using DALDAREX.Viewer.Common.Features.Users;
using DALDAREX.Viewer.Mobile.Shared.Network;
using AutoMapper;
using Envoc.Core.Common.Queries;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Authentication {
	public class GetCurrentConfigCommandHandler : ICommandHandler<GetCurrentConfigCommand, User> {
		private readonly ISoapApiService apiService;
		private readonly ICommandHandler<PasswordLoginCommand, PasswordSignInResult> passwordHandler;
		private readonly IQueryHandler<GetCamerasForUserQuery, System.Collections.Generic.List<Camera>> cameraHandler;

		public GetCurrentConfigCommandHandler(ISoapApiService apiService, 
			ICommandHandler<PasswordLoginCommand, PasswordSignInResult> passwordHandler,
			IQueryHandler<GetCamerasForUserQuery, System.Collections.Generic.List<Camera>> cameraHandler) {
			this.apiService = apiService;
			this.passwordHandler = passwordHandler;
			this.cameraHandler = cameraHandler;
		}
		public CommandResultBase<User> Execute(GetCurrentConfigCommand command) {
			// Stays null if the post never invokes the callback, so callers can receive null.
			CommandResultBase<User> result = null;
			apiService.Post<CommandResultBase<User>>("App", command, (response) => {
				result = response;

				var currentUserState = App.CurrentUserState;
				// With no user in the response, the cached state is cleared and null is saved.
				if(response.Result == null) {
					currentUserState = null;
				}
				else {
					// The first login creates a new state object; later logins update the existing
					// instance in place.
					if(currentUserState == null) {
						currentUserState = Mapper.Map<CurrentUserState>(result.Result);
					}
					else {
						Mapper.Map(result.Result, currentUserState);
					}

					// Cameras are loaded only when this second sign-in succeeds and returns a user
					// id.
					var passwordLoginResult = passwordHandler.Execute(Mapper.Map<PasswordLoginCommand>(command));
					if (passwordLoginResult?.Result?.IsSignSuccessful == true) {
						if(passwordLoginResult.Result.UserId != null) {
							currentUserState.Cameras = cameraHandler.Execute(new GetCamerasForUserQuery(passwordLoginResult.Result.UserId.ToString()));
						}
					}
				}

				App.SaveCurrentUserState(currentUserState);
			}).Wait();

			return result;
		}
	}
}
