/*
 * Validates a registration email address through the web API. ValidateEmailCommand adds nothing to
 * the email contract, so its email address and center ID are posted to the email validation
 * endpoint. Execute blocks until the post finishes and returns the result converted in the
 * callback, or the fresh empty result if no callback runs.
 */
using Envoc.Core.Common.Commands;
using DALDAREX.Viewer.Mobile.Shared.Features.Register.Registration;
using DALDAREX.Viewer.Mobile.Shared.Network;
using DALDAREX.Viewer.Mobile.Shared.Extensions;
using DALDAREX.Viewer.Common.Features.Registration;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Register.Validation
{
	public class ValidateEmailCommand : RegisterEmailAddressContract, ICommand<bool>
	{		
	}

	public class ValidateEmailCommandHandler : ICommandHandler<ValidateEmailCommand, bool>
	{
		private readonly IApiService apiService;

		public ValidateEmailCommandHandler(IWebApiService apiService)
		{
			this.apiService = apiService;
		}
		
		public CommandResultBase<bool> Execute(ValidateEmailCommand request)
		{
			CommandResultBase<bool> response = new CommandResultBase<bool>();

            apiService.Post<ApiResult<bool>>("account/register/mobile/validate/email-address", request, (result) =>
			{
				response = result.AsResult();

                return;
			}).Wait();

			return response;
		}
	}
}
