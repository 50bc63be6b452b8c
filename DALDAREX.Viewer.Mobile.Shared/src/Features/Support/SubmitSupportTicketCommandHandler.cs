/*
 * Handles a support-ticket command by posting its four fields to the "email/support" endpoint and
 * waiting for the post to finish. The result starts out as an error and is replaced by the API's
 * result only if the post's callback runs.
 */
using Envoc.Core.Common.Commands;
using DALDAREX.Viewer.Common.Features.Support;
using DALDAREX.Viewer.Mobile.Shared.Extensions;
using DALDAREX.Viewer.Mobile.Shared.Network;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Support
{
    public class SubmitSupportTicketCommandHandler : ICommandHandler<SubmitSupportTicketCommand>
    {
        private readonly IApiService apiService;

        public SubmitSupportTicketCommandHandler(IWebApiService apiService)
        {
            this.apiService = apiService;

        }

        public CommandResultBase Execute(SubmitSupportTicketCommand command)
        {
            var response = new CommandResultBase<bool>();
            // This preset error is what the caller sees when the callback never replaces the
            // response.
            response.Errors.Add(new CommandError { ErrorMessage = "Your support ticket was not sent." });

            // Wait blocks until the post completes, so the callback has run or been skipped before
            // the response is returned.
            apiService.Post<ApiResult<bool>>(
                 $"email/support",
                 new
                 {
                     command.Preschool,
                     command.TicketReason,
                     command.Email,
                     command.Name
                 },
                 result =>
                 {
                     // The response stays an error unless this callback runs, e.g. when offline.
                     response = result.AsResult();
                 }).Wait();
            return response;
        }
    }
}
