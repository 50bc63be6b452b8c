/*
 * Keeps string values by key in the app's default SharedPreferences, fetched again for the
 * application context on each property access. GetByKey returns an empty string for a missing key,
 * so a missing key reads the same as a stored empty value. Store and Delete apply edits with
 * Apply, which updates preferences in memory at once and writes to disk in the background.
 */
using Android.Content;
using Android.Preferences;
using DALDAREX.Viewer.Mobile.Shared.PlatformServices;

namespace DALDAREX.Viewer.Mobile.Droid.PlatformServices
{
    public class KeyValueStorageService : IKeyValueStorageService
    {
        public ISharedPreferences SharedPreferenceManager => PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);

        public string GetByKey(string key)
        {
            return SharedPreferenceManager.GetString(key, string.Empty);
        }

        public void Store(string key, string value)
        {
            var editor = SharedPreferenceManager.Edit();
            editor.PutString(key, value);
            editor.Apply();
        }

        public void Delete(string key)
        {
            var editor = SharedPreferenceManager.Edit();
            editor.Remove(key);
            editor.Apply();
        }
    }
}
