/*
 * Holds a sign-in success flag and an optional, nullable user id.
 */
namespace DALDAREX.Viewer.Common.Features.Authentication;

public class PasswordSignInResult
{
    public bool IsSignSuccessful { get; set; }
    public int? UserId { get; set; }
}
