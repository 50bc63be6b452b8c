/*
 * Holds a username and password as plain settable properties.
 */
namespace DALDAREX.Viewer.Mobile.Shared.Features.Authentication
{
	public class Account
	{
		public string Username { get; set; }
		public string Password { get; set; }
	}
}
