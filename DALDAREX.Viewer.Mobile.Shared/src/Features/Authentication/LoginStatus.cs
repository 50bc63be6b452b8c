/*
 * Two-state value telling whether a user is logged in.
 */
namespace DALDAREX.Viewer.Mobile.Shared.Features.Authentication
{
    public enum LoginStatus
    {
        LoggedIn,
        NotLoggedIn
    }
}
