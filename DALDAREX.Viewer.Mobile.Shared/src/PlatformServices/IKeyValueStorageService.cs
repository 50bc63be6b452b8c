/*
 * Contract for storing, reading and deleting string values by string key.
 */
namespace DALDAREX.Viewer.Mobile.Shared.PlatformServices
{
    public interface IKeyValueStorageService
    {
        string GetByKey(string key);
        void Store(string key, string value);
        void Delete(string key);
    }
}
