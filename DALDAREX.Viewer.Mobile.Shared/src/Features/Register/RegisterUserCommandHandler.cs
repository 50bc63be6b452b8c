/*
 * Sends a registration command to the web API and blocks until the reply arrives. The command's
 * UserType picks the path: a parent is mapped by AutoMapper to a parent contract, anyone else to a
 * relative contract, and each posts to its own endpoint. The callback replaces the empty starting
 * result with the converted API result.
 */
using Envoc.Core.Common.Commands;
using DALDAREX.Viewer.Common.Features.Registration;
using DALDAREX.Viewer.Mobile.Shared.Extensions;
using DALDAREX.Viewer.Mobile.Shared.Features.Register.Registration;
using DALDAREX.Viewer.Mobile.Shared.Network;
using System.Linq;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Register
{
	public class RegisterUserCommandHandler : ICommandHandler<RegisterUserCommand>
	{
		private readonly IApiService apiService;

		public RegisterUserCommandHandler(IWebApiService apiService)
		{
			this.apiService = apiService;
		}

		public CommandResultBase Execute(RegisterUserCommand command)
		{
			var response = new CommandResultBase<bool>();

			if (command.UserType == RegisterUserType.Parent)
			{
				var contract = AutoMapper.Mapper.Map<RegisterParentContract>(command);

				// Each camera ID becomes a selection tagged ClassType.Camera, so IDs 4 and 9 give
				// two Camera selections.
				contract.CamerasStep.ClassSelections = contract.CamerasStep.ClassIds.Select(x => new ClassSelection { ClassId = x, ClassType = ClassType.Camera }).ToList();

				apiService.Post<ApiResult<bool>>("account/register/mobile/parent", contract, (result) =>
				{
					response = result.AsResult();
				}).Wait();
			}
			else
			{
				var contract = AutoMapper.Mapper.Map<RegisterRelativeContract>(command);

				apiService.Post<ApiResult<bool>>("account/register/mobile/relative", contract, (result) =>
				{
					response = result.AsResult();
				}).Wait();
			}

			return response;
		}
	}
}
