/*
 * Contract for platform biometrics: it reports availability as a detailed reason or a plain flag,
 * tells whether the device uses fingerprint or face, and runs an authentication prompt from either
 * a reason string or a full request configuration.
 */
using System.Threading;
using System.Threading.Tasks;

namespace DALDAREX.Viewer.Mobile.Shared.PlatformServices
{
    public enum AuthenticationType
    {
        None,
        Fingerprint,
        Face
    }

    /// <summary>
    /// Outcomes of an authentication attempt, from success through cancellation to denial.
    /// </summary>
    public enum FingerprintAuthenticationResultStatus
    {
        Unknown,
        Succeeded,
        FallbackRequested,
        Failed,
        Canceled,
        TooManyAttempts,
        UnknownError,
        NotAvailable,
        Denied
    }

    public enum FingerprintAvailability
    {
        Available,
        NoImplementation,
        NoApi,
        NoPermission,
        NoSensor,
        NoFingerprint,
        Unknown,
        Denied
    }

    public interface IBiometric
    {
        Task<FingerprintAvailability> GetAvailabilityAsync(bool allowAlternativeAuthentication = false);
        Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false);
        Task<BiometricAuthenticationResult> AuthenticateAsync(string reason, CancellationToken cancellationToken = default);
        Task<BiometricAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig, CancellationToken cancellationToken = default);
        Task<AuthenticationType> GetAuthenticationTypeAsync();
    }
}
