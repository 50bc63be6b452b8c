/*
 * Sends a classroom-hero submission to the API's "classroom-hero/submit" route, blocking until the
 * post completes, and reports an empty result.
 */
using Envoc.Core.Common.Commands;
using DALDAREX.Viewer.Common.Features.ClassroomHero;
using DALDAREX.Viewer.Mobile.Shared.Network;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Dashboard
{
    public class SubmitClassroomHeroCommandHandler : ICommandHandler<SubmitClassroomHeroCommand>
    {
        readonly IApiService apiService;

        public SubmitClassroomHeroCommandHandler(IWebApiService apiService)
        {
            this.apiService = apiService;
		}

        public CommandResultBase Execute(SubmitClassroomHeroCommand command)
        {
            // Wait blocks the calling thread; a failed post surfaces as an AggregateException, and
            // the returned ApiResult is not inspected.
            apiService.Post<ApiResult<bool>>("classroom-hero/submit", command).Wait();

            return new CommandResultBase();
        }
    }
}
