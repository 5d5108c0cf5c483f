// Stand-in for VoxelBusters Native Plugins cloud services (VoxelBusters.NativePlugins
// CloudServices, eCloudDataStoreValueChangeReason): a key-value store kept as a JSON file in
// Application.persistentDataPath. SetString keeps the value on this device until the next
// Synchronise; that brings down and reports the keys another process changed in the file since the
// last sync (those win over this device's sets), then writes this device's sets up, then reports success.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public delegate void KeyValueStoreDidChangeExternally(eCloudDataStoreValueChangeReason reason, string[] changedKeys);

    public delegate void KeyValueStoreDidSynchronise(bool success);

    public enum eCloudDataStoreValueChangeReason
    {
        SERVER
    }

    public class CloudServices
    {
        private const string FileName = "cloud_key_value_store.json";

        private Dictionary<string, string> _values, _synced;
        private readonly HashSet<string> _pending = new HashSet<string>();
        private string _loadedFrom;

        public static event KeyValueStoreDidChangeExternally KeyValueStoreDidChangeExternallyEvent;
        public static event KeyValueStoreDidSynchronise KeyValueStoreDidSynchroniseEvent;

        private static string FilePath => Path.Combine(Application.persistentDataPath, FileName);

        public void Initialise()
        {
            Debug.Log("[CloudServices] Initialise: " + FilePath);
            EnsureLoaded();
        }

        public void Synchronise()
        {
            EnsureLoaded();
            var stored = Read();
            var changed = stored.Where(pair => !_synced.TryGetValue(pair.Key, out var value) || value != pair.Value)
                .Select(pair => pair.Key).ToArray();
            foreach (var key in changed)
            {
                _values[key] = stored[key];
                _pending.Remove(key);
            }
            Debug.Log("[CloudServices] Synchronise: changed externally=" + changed.Length + ", sent=" + _pending.Count);
            if (changed.Length > 0)
                KeyValueStoreDidChangeExternallyEvent?.Invoke(eCloudDataStoreValueChangeReason.SERVER, changed);
            foreach (var key in _pending) stored[key] = _values[key];
            _pending.Clear();
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(stored));
            _synced = stored;
            KeyValueStoreDidSynchroniseEvent?.Invoke(true);
        }

        public void SetString(string key, string value)
        {
            EnsureLoaded();
            _values[key] = value;
            _pending.Add(key);
            Debug.Log("[CloudServices] SetString: " + key + " (" + (value?.Length ?? 0) + " chars)");
        }

        public string GetString(string key)
        {
            EnsureLoaded();
            return _values.TryGetValue(key, out var value) ? value : null;
        }

        // Loads the file on first use, and again when the data folder has changed.
        private void EnsureLoaded()
        {
            if (_values != null && _loadedFrom == FilePath) return;
            _values = Read();
            _synced = new Dictionary<string, string>(_values);
            _pending.Clear();
            _loadedFrom = FilePath;
        }

        private static Dictionary<string, string> Read() =>
            File.Exists(FilePath)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) ??
                  new Dictionary<string, string>()
                : new Dictionary<string, string>();
    }
}
