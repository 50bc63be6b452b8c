/*
 * Command with a user name and password, answered with a User, and carrying the IgnoreValidation
 * attribute.
 */
using Envoc.Core.Common.Commands;
using Envoc.Core.Common.Validation;
using DALDAREX.Viewer.Common.Features.Users;

namespace DALDAREX.Viewer.Common.Features.Authentication;

[IgnoreValidation]
public class GetCurrentConfigCommand : ICommand<User>
{
    public string UserName { get; set; }
    public string Password { get; set; }
}
