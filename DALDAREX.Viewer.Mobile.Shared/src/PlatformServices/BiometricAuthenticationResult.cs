/*
 * Defines the data for a biometric check: the request settings and the outcome. Authenticated is
 * true only when Status is Succeeded.
 */
namespace DALDAREX.Viewer.Mobile.Shared.PlatformServices
{
    public class BiometricAuthenticationResult
    {
        public bool Authenticated => Status == FingerprintAuthenticationResultStatus.Succeeded;

        public FingerprintAuthenticationResultStatus Status { get; set; }

        public string ErrorMessage { get; set; }
    }

    public class AuthenticationRequestConfiguration
    {
        /// <summary>
        /// Reason and HelpTexts can be set only here. The help texts start as an object whose
        /// strings stay null until assigned.
        /// </summary>
        public AuthenticationRequestConfiguration(string reason)
        {
            Reason = reason;
            HelpTexts = new AuthenticationHelpTexts();
        }

        public string Reason { get; }
        public string CancelTitle { get; set; }
        public string FallbackTitle { get; set; }
        public AuthenticationHelpTexts HelpTexts { get; }
        public bool AllowAlternativeAuthentication { get; set; }
        /// <summary>
        /// UseDialog defaults to true, while AllowAlternativeAuthentication defaults to false.
        /// </summary>
        public bool UseDialog { get; set; } = true;
    }

    public class AuthenticationHelpTexts
    {
        public string MovedTooFast { get; set; }

        public string MovedTooSlow { get; set; }

        public string Partial { get; set; }

        public string Insufficient { get; set; }

        public string Dirty { get; set; }
    }
}
