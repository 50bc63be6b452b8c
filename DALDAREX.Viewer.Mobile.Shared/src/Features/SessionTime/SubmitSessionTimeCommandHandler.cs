/*
 * Submits session time by posting the command to the "SessionTime" SOAP endpoint, and stores the
 * service's reply as the last session result in the app's saved user state. It then runs the
 * injected config-sync handler. The command's own result is an empty string, so callers read the
 * reply from the saved user state instead.
 */
using Envoc.Core.Common.Commands;
using DALDAREX.Viewer.Common.Features.SessionTime;
using DALDAREX.Viewer.Mobile.Shared.Extensions;
using DALDAREX.Viewer.Mobile.Shared.Features.Authentication;
using DALDAREX.Viewer.Mobile.Shared.Network;

namespace DALDAREX.Viewer.Mobile.Shared.Features.SessionTime
{
    public class SubmitSessionTimeCommandHandler : ICommandHandler<SubmitSessionTimeCommand, string>
    {
        private readonly ISoapApiService apiService;
        /// <summary>
        /// Run from the post callback to refresh config after each submission.
        /// </summary>
        private readonly ICommandHandler<SyncCurrentConfigCommand, Common.Features.Users.User> syncConfigCommandHandler;

        public SubmitSessionTimeCommandHandler(ISoapApiService apiService, ICommandHandler<SyncCurrentConfigCommand, Common.Features.Users.User> syncConfigCommandHandler)
        {
            this.apiService = apiService;
            this.syncConfigCommandHandler = syncConfigCommandHandler;
        }

        public CommandResultBase<string> Execute(SubmitSessionTimeCommand command)
        {
            // Blocks until the post completes. The callback stores the result in the saved user
            // state and then re-syncs config. So both have finished before this returns an empty
            // string.
            this.apiService.Post<string>("SessionTime", command, response =>
            {
                // The reply overwrites any earlier LastSessionResult and is saved at once, before
                // the config sync starts.
                var currentUserState = App.CurrentUserState;
                currentUserState.LastSessionResult = response;
                App.SaveCurrentUserState(currentUserState);

                syncConfigCommandHandler.Execute(new SyncCurrentConfigCommand());
            }).Wait();

            return string.Empty.AsResult();
        }
    }
}
