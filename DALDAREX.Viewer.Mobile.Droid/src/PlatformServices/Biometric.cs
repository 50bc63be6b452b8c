/*
 * Implements the shared IBiometric contract on Android's BiometricPrompt. Availability comes from
 * the current activity's system BiometricManager and is mapped to the shared availability enum,
 * and every authentication re-checks it first. AuthenticateAsync builds a prompt whose outcome
 * reaches the caller through one TaskCompletionSource shared by the negative-button listener and
 * the authentication callback. Whichever of them reports first decides the result, and later
 * reports are ignored. A cancellation token is bridged to the platform's CancellationSignal.
 */
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Hardware.Biometrics;
using Android.OS;
using DALDAREX.Viewer.Mobile.Droid.PlatformServices.Contracts;
using DALDAREX.Viewer.Mobile.Droid.PlatformServices.Utils;
using DALDAREX.Viewer.Mobile.Shared.PlatformServices;
using Java.Lang;
using Plugin.CurrentActivity;

namespace DALDAREX.Viewer.Mobile.Droid.PlatformServices
{
    /// <summary>
    /// Fingerprint unlock through the platform BiometricPrompt (Android 10 and later).
    /// </summary>
    public class Biometric : IBiometric
    {
        public Task<FingerprintAvailability> GetAvailabilityAsync(bool allowAlternativeAuthentication = false)
        {
            // Null when no activity is current. The null-conditional then makes the pattern match
            // fail and yields NoApi, as does a missing biometric service.
            var context = CrossCurrentActivity.Current.Activity;
            if (!(context?.GetSystemService(Context.BiometricService) is BiometricManager manager))
            {
                return Task.FromResult(FingerprintAvailability.NoApi);
            }

            // Any code not listed below falls through to Unknown instead of failing.
            switch (manager.CanAuthenticate())
            {
                case BiometricCode.Success:
                    return Task.FromResult(FingerprintAvailability.Available);
                case BiometricCode.ErrorNoneEnrolled:
                    return Task.FromResult(FingerprintAvailability.NoFingerprint);
                case BiometricCode.ErrorNoHardware:
                case BiometricCode.ErrorHwUnavailable:
                    return Task.FromResult(FingerprintAvailability.NoSensor);
                default:
                    return Task.FromResult(FingerprintAvailability.Unknown);
            }
        }

        public async Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false)
        {
            // True only for Available; every other availability, including Unknown, counts as not
            // available.
            return await GetAvailabilityAsync(allowAlternativeAuthentication) == FingerprintAvailability.Available;
        }

        public Task<AuthenticationType> GetAuthenticationTypeAsync()
        {
            // Always Fingerprint, whatever sensor the device actually has.
            return Task.FromResult(AuthenticationType.Fingerprint);
        }

        public Task<BiometricAuthenticationResult> AuthenticateAsync(string reason, CancellationToken cancellationToken = default)
        {
            // Wraps the reason in a default configuration and defers to the configuration overload
            // below.
            return AuthenticateAsync(new AuthenticationRequestConfiguration(reason), cancellationToken);
        }

        public async Task<BiometricAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig, CancellationToken cancellationToken = default)
        {
            // Returns NotAvailable without ever showing a prompt.
            if (await GetAvailabilityAsync(authRequestConfig.AllowAlternativeAuthentication) != FingerprintAvailability.Available)
            {
                return new BiometricAuthenticationResult { Status = FingerprintAuthenticationResultStatus.NotAvailable };
            }

            var activity = CrossCurrentActivity.Current.Activity;
            // The negative button and the callback both run on the activity's main executor, so
            // they never complete the task concurrently.
            var executor = activity.MainExecutor;
            var completion = new TaskCompletionSource<BiometricAuthenticationResult>();
            var callback = new AuthenticationCallback(authRequestConfig, completion);

            // The negative button is the fallback when one is named, else a plain cancel.
            var fallback = !string.IsNullOrEmpty(authRequestConfig.FallbackTitle);
            // PinPage passes only CancelTitle "Use PIN", so its button reads Use PIN and reports
            // Canceled. A FallbackTitle would win instead and report FallbackRequested. With
            // neither set, the button reads Cancel.
            var negativeText = fallback ? authRequestConfig.FallbackTitle : (string.IsNullOrEmpty(authRequestConfig.CancelTitle) ? "Cancel" : authRequestConfig.CancelTitle);
            var negativeStatus = fallback ? FingerprintAuthenticationResultStatus.FallbackRequested : FingerprintAuthenticationResultStatus.Canceled;

            // BiometricPrompt.Builder requires a negative button here, and Build throws without
            // one.
            var prompt = new BiometricPrompt.Builder(activity)
                .SetTitle(authRequestConfig.Reason)
                .SetNegativeButton(negativeText, executor, new NegativeButtonListener(completion, negativeStatus))
                .Build();

            var cancellationSignal = new CancellationSignal();
            // The registration is disposed once a result arrives, so cancelling the token after
            // that no longer touches the signal. Cancelling before that asks the platform to stop
            // the prompt.
            using (cancellationToken.Register(() => cancellationSignal.Cancel()))
            {
                prompt.Authenticate(cancellationSignal, executor, callback);
                // Waits for whichever of the button listener or the callback sets the result
                // first.
                return await completion.Task;
            }
        }

        /// <summary>
        /// Completes the shared task with the status chosen when the prompt was built, either
        /// FallbackRequested or Canceled.
        /// </summary>
        private class NegativeButtonListener : Java.Lang.Object, IDialogInterfaceOnClickListener
        {
            private readonly TaskCompletionSource<BiometricAuthenticationResult> completion;
            private readonly FingerprintAuthenticationResultStatus status;

            public NegativeButtonListener(TaskCompletionSource<BiometricAuthenticationResult> completion, FingerprintAuthenticationResultStatus status)
            {
                this.completion = completion;
                this.status = status;
            }

            public void OnClick(IDialogInterface dialog, int which)
            {
                // TrySetResult is used because the callback may already have completed the same
                // task, and a second SetResult would throw.
                completion.TrySetResult(new BiometricAuthenticationResult { Status = status });
            }
        }

        private class AuthenticationCallback : BiometricPrompt.AuthenticationCallback
        {
            private readonly AuthenticationRequestConfiguration config;
            private readonly TaskCompletionSource<BiometricAuthenticationResult> completion;

            public AuthenticationCallback(AuthenticationRequestConfiguration config, TaskCompletionSource<BiometricAuthenticationResult> completion)
            {
                this.config = config;
                this.completion = completion;
            }

            /// <summary>
            /// The latest hint for the user: the configured text for the help code, else the
            /// platform's own.
            /// </summary>
            public string HelpText { get; private set; }

            public override void OnAuthenticationSucceeded(BiometricPrompt.AuthenticationResult result)
            {
                completion.TrySetResult(new BiometricAuthenticationResult { Status = FingerprintAuthenticationResultStatus.Succeeded });
            }

            /// <summary>
            /// Completes nothing, so the caller keeps waiting until a success, an error or the
            /// negative button ends the attempt.
            /// </summary>
            public override void OnAuthenticationFailed()
            {
                // A finger that does not match keeps the prompt open for another try.
            }

            /// <summary>
            /// An error ends the attempt, so the task must complete here. Codes not listed become
            /// Failed, and the platform's message is passed on as ErrorMessage, or null when none
            /// is given.
            /// </summary>
            public override void OnAuthenticationError(BiometricErrorCode errorCode, ICharSequence errString)
            {
                FingerprintAuthenticationResultStatus status;
                switch (errorCode)
                {
                    case BiometricErrorCode.Lockout:
                    case BiometricErrorCode.LockoutPermanent:
                        status = FingerprintAuthenticationResultStatus.TooManyAttempts;
                        break;
                    case BiometricErrorCode.UserCanceled:
                    case BiometricErrorCode.Canceled:
                        status = FingerprintAuthenticationResultStatus.Canceled;
                        break;
                    case BiometricErrorCode.HwNotPresent:
                    case BiometricErrorCode.NoBiometrics:
                        status = FingerprintAuthenticationResultStatus.NotAvailable;
                        break;
                    default:
                        status = FingerprintAuthenticationResultStatus.Failed;
                        break;
                }

                completion.TrySetResult(new BiometricAuthenticationResult { Status = status, ErrorMessage = errString?.ToString() });
            }

            /// <summary>
            /// Only five acquired statuses have their own help kind. Any other status returns early
            /// and leaves HelpText as it was.
            /// </summary>
            public override void OnAuthenticationHelp(BiometricAcquiredStatus helpCode, ICharSequence helpString)
            {
                BiometricAuthenticationHelp help;
                switch (helpCode)
                {
                    case BiometricAcquiredStatus.TooFast:
                        help = BiometricAuthenticationHelp.MovedTooFast;
                        break;
                    case BiometricAcquiredStatus.TooSlow:
                        help = BiometricAuthenticationHelp.MovedTooSlow;
                        break;
                    case BiometricAcquiredStatus.Partial:
                        help = BiometricAuthenticationHelp.Partial;
                        break;
                    case BiometricAcquiredStatus.Insufficient:
                        help = BiometricAuthenticationHelp.Insufficient;
                        break;
                    case BiometricAcquiredStatus.ImagerDirty:
                        help = BiometricAuthenticationHelp.Dirty;
                        break;
                    default:
                        return;
                }

                HelpText = config.HelpTexts.GetText(help, helpString?.ToString());
            }
        }
    }
}
