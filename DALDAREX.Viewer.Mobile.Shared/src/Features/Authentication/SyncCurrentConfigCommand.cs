using DALDAREX.Viewer.Common.Features.Users;
using Envoc.Core.Common.Commands;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Authentication
{
    /// <summary>
    /// Fetches the signed-in user's config again, e.g. after a session was counted.
    /// </summary>
    public class SyncCurrentConfigCommand : ICommand<User>
    {
    }
}
