/*
 * Holds the relative paths of the mobile registration and validation endpoints as compile-time
 * constants.
 */
namespace DALDAREX.Viewer.Mobile.Shared.Configuration
{
    public static class ApiEndpoints
    {
        public const string RegistrationBase = "account/register/mobile";
        public const string RegisterParent = RegistrationBase + "/parent";
        public const string RegisterRelative = RegistrationBase + "/relative";

        /// <summary>
        /// Each validation route nests under the registration route, e.g. ValidateEmail is
        /// "account/register/mobile/validate/email-address".
        /// </summary>
        public const string ValidationBase = RegistrationBase + "/validate";
        public const string ValidateParentStart = ValidationBase + "/parent-start";
        public const string ValidateRelativeStart = ValidationBase + "/relative-start";
        public const string ValidateDetails = ValidationBase + "/details";
        public const string ValidateParentAccount = ValidationBase + "/parent-account";
        public const string ValidateRelativeAccount = ValidationBase + "/relative-account";
        public const string ValidateCameras = ValidationBase + "/cameras";
        public const string ValidateEmail = ValidationBase + "/email-address";
    }
}
