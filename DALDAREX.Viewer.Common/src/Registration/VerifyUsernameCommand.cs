/*
 * Command taking a user name and answered with a bool.
 */
using Envoc.Core.Common.Commands;

namespace DALDAREX.Viewer.Common.Features.Registration
{
    public class VerifyUsernameCommand : ICommand<bool>
    {
        public string UserName { get; set; }
    }
}
