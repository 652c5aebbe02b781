// Stand-in for Plugin.Settings (not served): a store of values by key.
namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        /// <summary>The stored value, or defaultValue when the key has none.</summary>
        bool GetValueOrDefault(string key, bool defaultValue);

        int GetValueOrDefault(string key, int defaultValue);

        string GetValueOrDefault(string key, string defaultValue);

        /// <summary>Stores the value; true when it was written.</summary>
        bool AddOrUpdateValue(string key, bool value);

        bool AddOrUpdateValue(string key, int value);

        bool AddOrUpdateValue(string key, string value);

        /// <summary>Removes every key.</summary>
        void Clear();
    }
}
