/*
 * Contract for a string key-value store with presence checks, deletion and a separate Save step.
 */
namespace Sydenor.Backend.Storage.KeyValueStorage
{
    public interface IKeyValueStorage
    {
        void DeleteKey(string key);
        bool HasKey(string key);
        string GetString(string key);
        void SetString(string key, string value);
        void Save();
    }
}
