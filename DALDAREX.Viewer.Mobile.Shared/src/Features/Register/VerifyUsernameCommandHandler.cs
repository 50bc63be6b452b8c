/*
 * Checks username availability by posting the command to the VerifyUsername operation of the SOAP
 * API service and waiting for the reply. The callback stores the boolean answer, which is then
 * wrapped with AsResult; if the callback never runs, the result wraps false.
 */
using Envoc.Core.Common.Commands;
using DALDAREX.Viewer.Common.Features.Registration;
using DALDAREX.Viewer.Mobile.Shared.Extensions;
using DALDAREX.Viewer.Mobile.Shared.Features.Register.Registration;
using DALDAREX.Viewer.Mobile.Shared.Network;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Register
{
	public class VerifyUsernameCommandHandler : ICommandHandler<VerifyUsernameCommand, bool>
	{
		private readonly ISoapApiService apiService;

		public VerifyUsernameCommandHandler(ISoapApiService apiService)
		{
			this.apiService = apiService;
		}
				
		public CommandResultBase<bool> Execute(VerifyUsernameCommand command)
		{
			var isUsernameAvailable = false;

			apiService.Post<bool>("VerifyUsername", command, (response) =>
			{
				isUsernameAvailable = response;
			}).Wait();

			return isUsernameAvailable.AsResult();
		}
	}
}
