/*
 * Logs out by deleting the stored PIN, the remember-me flag and the cached user, removing the
 * saved account, then broadcasting DoLogout so listeners can react.
 */
using Envoc.Core.Common.Commands;
using DALDAREX.Viewer.Mobile.Shared.Features.Authentication;
using DALDAREX.Viewer.Mobile.Shared.Helpers;
using DALDAREX.Viewer.Mobile.Shared.PlatformServices;
using DALDAREX.Viewer.Mobile.Shared.Services;
using Xamarin.Forms;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Authentication
{
	public class LogoutCommand : ICommand
	{

	}

	public class LogoutCommandHandler : ICommandHandler<LogoutCommand> {
		private readonly IKeyValueStorageService storageService;

		public LogoutCommandHandler(IKeyValueStorageService storageService) {
			this.storageService = storageService;
		}

		public CommandResultBase Execute(LogoutCommand command) {
			// The account is read before DeleteAccount because its username is needed to build the
			// PIN key.
			var account = AccountService.GetAccount();

			storageService.Delete(StorageKeys.GetPinKey(account.Username));
			storageService.Delete(StorageKeys.RememberMe);
			storageService.Delete(StorageKeys.CurrentUser);

			AccountService.DeleteAccount();

			// Sent last, after all storage is cleared.
			MessagingCenter.Send<LogoutCommandHandler>(this, MessageCenterKeys.DoLogout);
			return new CommandResultBase();
		}
	}
}
