// Stand-in for Xamarin.Essentials, whose served portable build throws on every call off a real
// phone: secure storage in a file of the device's data folder, connectivity the phone stand-in can
// switch off, the app's version, and a browser that records the address it was asked to open.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown,
        None,
        Local,
        ConstrainedInternet,
        Internet
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access)
        {
            this.NetworkAccess = access;
        }

        public NetworkAccess NetworkAccess { get; }
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess { get; private set; } = NetworkAccess.Internet;

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        // Called by the phone stand-in when its network is switched off or on.
        public static void SetNetworkAccess(NetworkAccess access)
        {
            NetworkAccess = access;
            ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(access));
        }
    }

    public enum BrowserLaunchMode
    {
        SystemPreferred,
        External
    }

    public static class Browser
    {
        public static string OpenedAddress { get; set; }

        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            OpenedAddress = new Uri(uri).AbsoluteUri;
            return Task.CompletedTask;
        }
    }

    public static class VersionTracking
    {
        /// <summary>
        /// Track records nothing here, whereas Xamarin.Essentials stores the seen versions and
        /// builds on the device.
        /// </summary>
        public static void Track()
        {
        }

        /// <summary>
        /// CurrentVersion is taken from the entry assembly in two parts, for example 1.0, whereas
        /// Xamarin.Essentials reads the installed app's version from the platform.
        /// </summary>
        public static string CurrentVersion => (Assembly.GetEntryAssembly()?.GetName().Version ?? new Version(1, 0)).ToString(2);
    }

    public static class SecureStorage
    {
        private static readonly object Locker = new object();

        private static string FilePath
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable("DEVICE_DATA");
                if (string.IsNullOrEmpty(folder))
                {
                    folder = Path.Combine(Path.GetTempPath(), "daldarex-device");
                }
                Directory.CreateDirectory(folder);
                return Path.Combine(folder, "secure-storage.json");
            }
        }

        public static Task<string> GetAsync(string key)
        {
            lock (Locker)
            {
                Read().TryGetValue(key, out var value);
                return Task.FromResult(value);
            }
        }

        public static Task SetAsync(string key, string value)
        {
            lock (Locker)
            {
                var values = Read();
                values[key] = value;
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
            }
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            lock (Locker)
            {
                var values = Read();
                var removed = values.Remove(key);
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
                return removed;
            }
        }

        private static Dictionary<string, string> Read()
        {
            var path = FilePath;
            return File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
        }
    }
}
