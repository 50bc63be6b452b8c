// Plain stand-in of Android's biometric APIs (Android.Hardware.Biometrics) for running the app off
// a device: the phone has an enrolled fingerprint sensor, and the phone stand-in plays the finger
// and the system's prompt through BiometricPrompt.Showing.
using System;
using Android.Content;
using Android.OS;
using Java.Lang;
using Java.Util.Concurrent;
using Xamarin.Forms.Platform.Android;

namespace Android.Hardware.Biometrics
{
    public enum BiometricCode { Success = 0, ErrorHwUnavailable = 1, ErrorNoneEnrolled = 11, ErrorNoHardware = 12 }

    public enum BiometricErrorCode { HwUnavailable = 1, UnableToProcess = 2, Timeout = 3, NoSpace = 4, Canceled = 5, Lockout = 7, Vendor = 8, LockoutPermanent = 9, UserCanceled = 10, NoBiometrics = 11, HwNotPresent = 12 }

    public enum BiometricAcquiredStatus { Good = 0, Partial = 1, Insufficient = 2, ImagerDirty = 3, TooSlow = 4, TooFast = 5 }

    public class BiometricManager : Java.Lang.Object
    {
        // The phone has a sensor with a finger enrolled.
        public BiometricCode CanAuthenticate() => BiometricCode.Success;
    }

    public class BiometricPrompt : Java.Lang.Object
    {
        const int MaxFailures = 5;
        readonly IExecutor negativeExecutor;
        readonly IDialogInterfaceOnClickListener negativeListener;
        AuthenticationCallback callback;
        IExecutor executor;
        int failures;

        BiometricPrompt(Builder builder)
        {
            Title = builder.Title;
            Subtitle = builder.Subtitle;
            Description = builder.Description;
            NegativeButtonText = builder.NegativeButtonText;
            negativeExecutor = builder.NegativeExecutor;
            negativeListener = builder.NegativeListener;
        }

        // The prompt on screen, if any.
        public static BiometricPrompt Showing { get; private set; }
        public string Title { get; }
        public string Subtitle { get; }
        public string Description { get; }
        public string NegativeButtonText { get; }

        /// <summary>
        /// No system dialog appears in this stub: the prompt is only recorded in Showing, where
        /// Android draws its own biometric dialog over the app.
        /// </summary>
        public void Authenticate(CancellationSignal cancel, IExecutor executor, AuthenticationCallback callback)
        {
            if (cancel.IsCanceled)
            {
                return;
            }
            this.executor = executor;
            this.callback = callback;
            Showing = this;
            cancel.CancelEvent += (sender, e) => CancelBySystem();
        }

        // The phone stand-in's finger and buttons. Each returns false when this prompt is not shown.
        public bool Succeed() => MainLoop.Invoke(() =>
        {
            if (!Close())
            {
                return false;
            }
            Deliver(c => c.OnAuthenticationSucceeded(new AuthenticationResult()));
            return true;
        });

        // A finger that does not match: the prompt stays open, until too many tries lock it out.
        public bool Fail() => MainLoop.Invoke(() =>
        {
            if (Showing != this)
            {
                return false;
            }
            Deliver(c => c.OnAuthenticationFailed());
            if (++failures >= MaxFailures && Close())
            {
                Deliver(c => c.OnAuthenticationError(BiometricErrorCode.Lockout, new Java.Lang.String("Too many attempts. Try again later.")));
            }
            return true;
        });

        public bool PressNegativeButton() => MainLoop.Invoke(() =>
        {
            if (!Close())
            {
                return false;
            }
            negativeExecutor?.Execute(new Runnable(() => negativeListener?.OnClick(null, (int)DialogButtonType.Negative)));
            return true;
        });

        // Back or a tap outside the prompt.
        public bool Dismiss() => MainLoop.Invoke(() =>
        {
            if (!Close())
            {
                return false;
            }
            Deliver(c => c.OnAuthenticationError(BiometricErrorCode.UserCanceled, new Java.Lang.String("Fingerprint operation canceled by the user.")));
            return true;
        });

        internal void CancelBySystem()
        {
            if (Close())
            {
                Deliver(c => c.OnAuthenticationError(BiometricErrorCode.Canceled, new Java.Lang.String("Fingerprint operation canceled.")));
            }
        }

        bool Close()
        {
            if (Showing != this)
            {
                return false;
            }
            Showing = null;
            return true;
        }

        void Deliver(Action<AuthenticationCallback> call)
        {
            var target = callback;
            executor.Execute(new Runnable(() => call(target)));
        }

        public class Builder
        {
            /// <summary>
            /// The context is ignored here, while Android keeps it to build the prompt.
            /// </summary>
            public Builder(Context context) { }
            internal string Title { get; private set; }
            internal string Subtitle { get; private set; }
            internal string Description { get; private set; }
            internal string NegativeButtonText { get; private set; }
            internal IExecutor NegativeExecutor { get; private set; }
            internal IDialogInterfaceOnClickListener NegativeListener { get; private set; }

            public Builder SetTitle(string title)
            {
                Title = title;
                return this;
            }

            public Builder SetSubtitle(string subtitle)
            {
                Subtitle = subtitle;
                return this;
            }

            public Builder SetDescription(string description)
            {
                Description = description;
                return this;
            }

            public Builder SetNegativeButton(string text, IExecutor executor, IDialogInterfaceOnClickListener listener)
            {
                NegativeButtonText = text;
                NegativeExecutor = executor;
                NegativeListener = listener;
                return this;
            }

            public BiometricPrompt Build()
            {
                // This stub checks only that a listener is set and throws ArgumentException.
                // Android instead requires non-empty negative button text, unless device
                // credentials are allowed, and throws Java's IllegalArgumentException.
                if (string.IsNullOrEmpty(Title) || NegativeListener == null)
                {
                    throw new ArgumentException("Title and negative button must be set");
                }
                return new BiometricPrompt(this);
            }
        }

        public abstract class AuthenticationCallback : Java.Lang.Object
        {
            public virtual void OnAuthenticationError(BiometricErrorCode errorCode, ICharSequence errString) { }
            /// <summary>
            /// This stub never calls OnAuthenticationHelp, while Android calls it for recoverable
            /// sensor problems such as a partial read or a dirty sensor.
            /// </summary>
            public virtual void OnAuthenticationHelp(BiometricAcquiredStatus helpCode, ICharSequence helpString) { }
            public virtual void OnAuthenticationSucceeded(AuthenticationResult result) { }
            public virtual void OnAuthenticationFailed() { }
        }

        public class AuthenticationResult : Java.Lang.Object { }
    }
}
