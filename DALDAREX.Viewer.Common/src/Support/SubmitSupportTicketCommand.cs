/*
 * Command carrying a submitter's name, email, preschool and ticket reason, with no typed result.
 */
using Envoc.Core.Common.Commands;

namespace DALDAREX.Viewer.Common.Features.Support
{
    public class SubmitSupportTicketCommand : ICommand
    {
        public string Name { get; set; }
        public string Email { get; set; }
        public string Preschool { get; set; }
        public string TicketReason { get; set; }
    }
}
