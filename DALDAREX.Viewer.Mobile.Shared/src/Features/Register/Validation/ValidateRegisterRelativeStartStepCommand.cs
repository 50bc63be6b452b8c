/*
 * Validates the relative start step of registration through the web API. Since the command adds
 * nothing to RegisterRelativeStartStepContract, that contract's fields are posted unchanged to the
 * relative start validation endpoint. Execute blocks until the post completes and returns the
 * callback's converted reply, falling back to the empty result created first when no callback
 * runs.
 */
using Envoc.Core.Common.Commands;
using DALDAREX.Viewer.Common.Features.Registration;
using DALDAREX.Viewer.Mobile.Shared.Extensions;
using DALDAREX.Viewer.Mobile.Shared.Features.Register.Registration;
using DALDAREX.Viewer.Mobile.Shared.Network;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Register.Validation
{
    public class ValidateRegisterRelativeStartStepCommand : RegisterRelativeStartStepContract, ICommand<bool>
    {

    }

    public class ValidateRegisterRelativeStartStepCommandHandler : ICommandHandler<ValidateRegisterRelativeStartStepCommand, bool>
    {
        private readonly IApiService apiService;

        public ValidateRegisterRelativeStartStepCommandHandler(IWebApiService apiService)
        {
            this.apiService = apiService;
        }
        
        public CommandResultBase<bool> Execute(ValidateRegisterRelativeStartStepCommand request)
        {
            CommandResultBase<bool> response = new CommandResultBase<bool>();

            apiService.Post<ApiResult<bool>>("account/register/mobile/validate/relative-start", request, (result) =>
            {
                response = result.AsResult();

                return;
            }).Wait();

            return response;
        }
    }
}
