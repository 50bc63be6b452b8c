/*
 * Carries the contact and location fields of the registration details step;
 * ValidateRegisterDetailsStepCommand inherits them for server validation, and the territory and
 * center IDs may be left null.
 */
namespace DALDAREX.Viewer.Mobile.Shared.Features.Register.Registration
{
	public class RegisterDetailsStepContract
	{
		public string Address { get; set; }
		
		public string City { get; set; }
		
		public string Country { get; set; }

        public int? TerritoryId { get; set; }

        public string PostalCode { get; set; }
		
		public int? CenterId { get; set; }

		public string EmailAddress { get; set; }
		
		public string VerifyEmailAddress { get; set; }
		
		public string PhoneNumber { get; set; }
	}
}
