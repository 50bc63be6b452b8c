/*
 * Holds the email address and optional center ID that ValidateEmailCommand posts for checking.
 */
namespace DALDAREX.Viewer.Mobile.Shared.Features.Register.Registration
{
	public class RegisterEmailAddressContract
	{
		public string EmailAddress { get; set; }

		public int? CenterId { get; set; }
	}
}
