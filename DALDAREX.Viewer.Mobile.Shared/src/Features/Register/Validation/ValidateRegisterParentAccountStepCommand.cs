/*
 * Validates the parent account step of registration through the web API. The command adds nothing
 * to RegisterParentAccountStepContract, so exactly that contract's fields are posted to the parent
 * account validation endpoint. Execute blocks until the post completes and returns the result
 * built from the reply in the callback, or the starting empty result if the callback never assigns
 * one.
 */
using Envoc.Core.Common.Commands;
using DALDAREX.Viewer.Common.Features.Registration;
using DALDAREX.Viewer.Mobile.Shared.Extensions;
using DALDAREX.Viewer.Mobile.Shared.Features.Register.Registration;
using DALDAREX.Viewer.Mobile.Shared.Network;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Register.Validation
{
    public class ValidateRegisterParentAccountStepCommand : RegisterParentAccountStepContract, ICommand<bool>
    {

    }

    public class ValidateRegisterParentAccountStepCommandHandler : ICommandHandler<ValidateRegisterParentAccountStepCommand, bool>
    {
        private readonly IApiService apiService;

        public ValidateRegisterParentAccountStepCommandHandler(IWebApiService apiService)
        {
            this.apiService = apiService;
        }
        
        public CommandResultBase<bool> Execute(ValidateRegisterParentAccountStepCommand request)
        {
            CommandResultBase<bool> response = new CommandResultBase<bool>();

            apiService.Post<ApiResult<bool>>("account/register/mobile/validate/parent-account", request, (result) =>
            {
                response = result.AsResult();

                return;
            }).Wait();

            return response;
        }
    }
}
