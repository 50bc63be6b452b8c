namespace DALDAREX.Viewer.Mobile.Droid.PlatformServices.Contracts
{
    /// <summary>
    /// The sensor's hints while a finger is read, for which the app may have its own texts.
    /// </summary>
    public enum BiometricAuthenticationHelp
    {
        MovedTooFast,
        MovedTooSlow,
        Partial,
        Insufficient,
        Dirty
    }
}
