/*
 * Re-runs the current-config request with the username and password held by AccountService. The
 * injected GetCurrentConfigCommand handler does the work and supplies the result.
 */
using DALDAREX.Viewer.Common.Features.Authentication;
using DALDAREX.Viewer.Common.Features.Users;
using DALDAREX.Viewer.Mobile.Shared.Services;
using Envoc.Core.Common.Commands;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Authentication
{
    /// <summary>
    /// Runs the config request again with the stored account, which saves the refreshed user state.
    /// </summary>
    public class SyncCurrentConfigCommandHandler : ICommandHandler<SyncCurrentConfigCommand, User>
    {
        private readonly ICommandHandler<GetCurrentConfigCommand, User> getCurrentConfigHandler;

        public SyncCurrentConfigCommandHandler(ICommandHandler<GetCurrentConfigCommand, User> getCurrentConfigHandler)
        {
            this.getCurrentConfigHandler = getCurrentConfigHandler;
        }

        public CommandResultBase<User> Execute(SyncCurrentConfigCommand command)
        {
            var account = AccountService.GetAccount();
            // The injected handler's result, including any errors, is returned unchanged.
            return getCurrentConfigHandler.Execute(new GetCurrentConfigCommand { UserName = account.Username, Password = account.Password });
        }
    }
}
