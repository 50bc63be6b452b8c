/*
 * Carries the user and center names that SendScreenShieldCommandHandler posts to the violation
 * endpoint.
 */
using Envoc.Core.Common.Commands;

namespace DALDAREX.Viewer.Mobile.Shared.Features.ScreenShield
{
    public class SendScreenShieldCommand : ICommand
    {
        public string UserName { get; set; }
        
        public string CenterName { get; set; }
    }
}
