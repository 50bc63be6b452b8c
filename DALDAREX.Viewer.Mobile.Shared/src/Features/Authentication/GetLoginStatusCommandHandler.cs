/*
 * Reports logged in only when a saved account exists and cached user state is present and has not
 * reached its session limit.
 */
using Envoc.Core.Common.Commands;
using DALDAREX.Viewer.Mobile.Shared.Extensions;
using DALDAREX.Viewer.Mobile.Shared.Services;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Authentication {
	public class GetLoginStatusCommand : ICommand<LoginStatus> {
	}
	public class GetLoginStatusCommandHandler : ICommandHandler<GetLoginStatusCommand, LoginStatus> {
		public CommandResultBase<LoginStatus> Execute(GetLoginStatusCommand request) {
			if(AccountService.AccountExists()) {
				var currentUserState = App.CurrentUserState;
				// A LogCount equal to SessionLimit, for example both 3, sends the user back to the
				// login screen.
				if(currentUserState == null || currentUserState.LogCount == currentUserState.SessionLimit) {
					return LoginStatus.NotLoggedIn.AsResult();
				}

				return LoginStatus.LoggedIn.AsResult();
			}

			return LoginStatus.NotLoggedIn.AsResult();
		}
	}
}
