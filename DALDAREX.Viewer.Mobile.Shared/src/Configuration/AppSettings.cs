using System;

namespace DALDAREX.Viewer.Mobile.Shared.Configuration
{
    /// <summary>
    /// Addresses of the backend. DALDAREX_API overrides the base address, e.g. to point at a test
    /// server.
    /// </summary>
    public static class AppSettings
    {
        static readonly string BaseUrl = (Environment.GetEnvironmentVariable("DALDAREX_API") ?? "https://api.streamviewer.example/").TrimEnd('/') + "/";

        public static string SoapApiUrl => BaseUrl + "app/svc/";
        public static string SoapBaseUrl => SoapApiUrl;
        public static string WebApiUrl => BaseUrl + "api/";
        public static string BaseImagesUrl => BaseUrl + "images/";

        public static string StoreText => "Go to the Play Store";
        public static string StoreLink => "https://play.google.com/store/apps/details?id=com.daldarex.viewer";
        public static string BiometricName => "Fingerprint";
    }
}
