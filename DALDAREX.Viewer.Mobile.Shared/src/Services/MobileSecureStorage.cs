/*
 * Keeps a single saved account as JSON in platform secure storage, under the fixed key App.Name.
 * AccountService turns Account objects to and from that JSON. It offers async methods and blocking
 * versions that wait on the task's Result. SecureStorageService wraps Xamarin.Essentials
 * SecureStorage: a failed read becomes an empty string, a failed write is ignored, and a delete is
 * passed straight through.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DALDAREX.Viewer.Mobile.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALDAREX.Viewer.Mobile.Shared.Services
{
    public static class AccountService
    {
        public static async Task<bool> AccountExistsAsync()
        {
            // A missing key and a failed read both return false, because Get returns an empty
            // string on exceptions and IsNullOrEmpty also covers null.
            var account = await SecureStorageService.Get(App.Name);
            return !string.IsNullOrEmpty(account);
        }

        public static async Task<Features.Authentication.Account> GetAccountAsync()
        {
            var json = await SecureStorageService.Get(App.Name);

            if (string.IsNullOrEmpty(json))
            {
                return null;
            }

            // Reading the blocking GetAccount's Username right after this returns null would
            // throw, so callers check login state first, as ScreenshotAlert does.
            return Newtonsoft.Json.JsonConvert.DeserializeObject<Features.Authentication.Account>(json);
        }

        public static bool AccountExists()
        {
            var account = SecureStorageService.Get(App.Name).Result;
            return !string.IsNullOrEmpty(account);
        }

        public static Features.Authentication.Account GetAccount()
        {
            var json = SecureStorageService.Get(App.Name).Result;

            if (string.IsNullOrEmpty(json))
            {
                return null;
            }

            return Newtonsoft.Json.JsonConvert.DeserializeObject<Features.Authentication.Account>(json);
        }

        public static async Task SaveAccount(string username, string password)
        {
            // The key is fixed, so saving replaces any account stored before.
            await SecureStorageService.Save(App.Name, Newtonsoft.Json.JsonConvert.SerializeObject(new Features.Authentication.Account { Username = username, Password = password }));
        }

        public static void DeleteAccount()
        {
            // Unlike Get and Save, Delete catches nothing, so a failure reaches the caller.
            SecureStorageService.Delete(App.Name);
        }
    }

    public static class SecureStorageService
    {
        public static async Task<string> Get(string key)
        {
            try
            {
                // Resumes off the caller's context, so the synchronous AccountExists and
                // GetAccount can wait on it from the UI thread.
                return await Xamarin.Essentials.SecureStorage.GetAsync(key).ConfigureAwait(false);
            }
            catch (Exception)
            {
                // Callers see an empty string, so a read failure looks the same as an absent key.
                return string.Empty;
            }
        }

        public static async Task Save(string key, string value)
        {
            try
            {
                // Exceptions are swallowed here, so the caller is not told when a save fails.
                await Xamarin.Essentials.SecureStorage.SetAsync(key, value);
            }
            catch (Exception)
            {
            }
        }

        public static void Delete(string key)
        {
            Xamarin.Essentials.SecureStorage.Remove(key);
        }
    }
}
