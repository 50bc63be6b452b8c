/*
 * Chooses the message shown for a biometric help event: the custom text from
 * AuthenticationHelpTexts for that kind if it is set, otherwise the platform's own text. Five help
 * kinds are checked; a null or empty custom text, or any other kind, falls through to nativeText.
 */
using Android.Hardware.Biometrics;
using DALDAREX.Viewer.Mobile.Shared.PlatformServices;
using DALDAREX.Viewer.Mobile.Droid.PlatformServices.Contracts;

namespace DALDAREX.Viewer.Mobile.Droid.PlatformServices.Utils
{
    public static class AuthenticationHelpTextsExtension
    {
        public static string GetText(this AuthenticationHelpTexts texts, BiometricAuthenticationHelp help, string nativeText)
        {
            switch (help)
            {
                // Example: MovedTooFast with texts.MovedTooFast set to null leaves the switch
                // through break and returns nativeText.
                case BiometricAuthenticationHelp.MovedTooFast:
                    if (!string.IsNullOrEmpty(texts.MovedTooFast))
                        return texts.MovedTooFast;
                    break;
                case BiometricAuthenticationHelp.MovedTooSlow:
                    if (!string.IsNullOrEmpty(texts.MovedTooSlow))
                        return texts.MovedTooSlow;
                    break;
                case BiometricAuthenticationHelp.Partial:
                    if (!string.IsNullOrEmpty(texts.Partial))
                        return texts.Partial;
                    break;
                case BiometricAuthenticationHelp.Insufficient:
                    if (!string.IsNullOrEmpty(texts.Insufficient))
                        return texts.Insufficient;
                    break;
                case BiometricAuthenticationHelp.Dirty:
                    if (!string.IsNullOrEmpty(texts.Dirty))
                        return texts.Dirty;
                    break;
                // Help kinds without a custom field always get the platform's text.
                default:
                    break;
            }

            return nativeText;
        }
    }
}
