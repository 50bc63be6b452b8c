/*
 * Validates the camera selection step of registration through the web API. The command adds
 * nothing to RegisterSelectCamerasStepContract, so that contract's fields go to the cameras
 * validation endpoint. Execute waits on the post and returns the result converted from the reply
 * in the callback, or the starting empty result if the callback never runs.
 */
using Envoc.Core.Common.Commands;
using DALDAREX.Viewer.Common.Features.Registration;
using DALDAREX.Viewer.Mobile.Shared.Extensions;
using DALDAREX.Viewer.Mobile.Shared.Features.Register.Registration;
using DALDAREX.Viewer.Mobile.Shared.Network;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Register.Validation
{
    public class ValidateSelectCamerasStepCommand : RegisterSelectCamerasStepContract, ICommand<bool>
    {

    }

    public class ValidateSelectCamerasStepCommandHandler : ICommandHandler<ValidateSelectCamerasStepCommand, bool>
    {
        private readonly IApiService apiService;

        public ValidateSelectCamerasStepCommandHandler(IWebApiService apiService)
        {
            this.apiService = apiService;
        }
        
        public CommandResultBase<bool> Execute(ValidateSelectCamerasStepCommand request)
        {
            CommandResultBase<bool> response = new CommandResultBase<bool>();

            apiService.Post<ApiResult<bool>>("account/register/mobile/validate/cameras", request, (result) =>
            {
                response = result.AsResult();

                return;
            }).Wait();

            return response;
        }
    }
}
