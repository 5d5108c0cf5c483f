/*
 * Saves and loads game data as one string under a single key of the native cloud key-value store,
 * after signing the local user in to game services. A save serialises DataHelper's data, or takes
 * a given string, makes sure the services are initialised, writes the string and synchronises.
 * OnGameSaved or OnGameLoaded is attached for that single synchronise, reports the result and
 * clears InAction. Signing in is asynchronous and resumes the save or load from its callback. Only
 * one save or load runs at a time, and an overlapping call fails at once. Loading rebuilds typed
 * arrays from type names and hands them to DataHelper, and subclasses hook in through the
 * protected virtual methods.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Debug = UnityEngine.Debug;

namespace Mafia.Library.Common
{
    [DisallowMultipleComponent]
    public class SavingHelper : MonoBehaviour
    {
        /// <summary>
        /// Cloud key that holds the whole serialised save.
        /// </summary>
        protected const string DATA_KEY = "data";
        /// <summary>
        /// Reserved entry in the serialised map holding the save time in UTC ticks.
        /// </summary>
        private const string SAVING_DATA_TIME_KEY = "SavingHelper_save_time";
        /// <summary>
        /// Handler of the running save or load, cleared once its synchronise result is reported.
        /// </summary>
        private OperationCompletedHandler _completeHandler;

        private OperationCompletedHandler _operationCompletedHandler;
        /// <summary>
        /// Kept across sign-in so a save resumed from the authentication callback writes the same
        /// string; cleared in OnGameSaved.
        /// </summary>
        private string _savingData;
        protected bool Available { get; private set; }
        protected bool Initialized { get; private set; }
        /// <summary>
        /// True from the start of a save or load until its synchronise callback runs.
        /// </summary>
        protected bool InAction { get; private set; }

        private void OnEnable()
        {
            // Read once on enable; while it is false, every save and load reports false at once.
            Available = NPBinding.GameServices.IsAvailable();

            CloudServices.KeyValueStoreDidChangeExternallyEvent += OnKeyValueStoreChanged;
        }

        private void OnDisable()
        {
            CloudServices.KeyValueStoreDidSynchroniseEvent -= OnGameSaved;
            CloudServices.KeyValueStoreDidSynchroniseEvent -= OnGameLoaded;
            CloudServices.KeyValueStoreDidChangeExternallyEvent -= OnKeyValueStoreChanged;
        }

        public void SaveGame(OperationCompletedHandler completedHandler)
        {
            if (!Available)
            {
                completedHandler(false);
                return;
            }

            var dataToSave = Context.DataHelper.GetData();

            _savingData = SerializeSavingData(dataToSave);

            // Returns false when sign-in is still needed; the save then resumes from the callback
            // through the string overload with _savingData.
            if (!InitializeServicesIfNeeded(Intent.Save, completedHandler)) return;

            CompleteSaveGame(completedHandler);
        }

        public void SaveGame(string data, OperationCompletedHandler completedHandler)
        {
            if (!Available)
            {
                completedHandler(false);
                return;
            }

            _savingData = data;

            if (!InitializeServicesIfNeeded(Intent.Save, completedHandler)) return;

            CompleteSaveGame(completedHandler);
        }

        private void CompleteSaveGame(OperationCompletedHandler completedHandler)
        {
            // A save or load still running answers this one as failed.
            if (InAction)
            {
                completedHandler(false);
                return;
            }

            InAction = true;
            _completeHandler = completedHandler;

            // Subclasses see the exact string before it is written.
            BeforeGameSaved(_savingData);

            _completeHandler = completedHandler;
            // Attached per save and removed in OnGameSaved, so it answers only this synchronise.
            CloudServices.KeyValueStoreDidSynchroniseEvent += OnGameSaved;

            NPBinding.CloudServices.SetString(DATA_KEY, _savingData);
            NPBinding.CloudServices.Synchronise();
        }

        /// <summary>
        /// Each value is serialised to JSON on its own and the map is serialised again, so {Foo:
        /// [a, b]} becomes an outer JSON object whose "Namespace.Foo" entry is an inner JSON
        /// string, plus the time entry.
        /// </summary>
        public string SerializeSavingData(Dictionary<Type, object[]> data)
        {
            var values = new Dictionary<string, string>();

            foreach (var savingPair in data)
                values[savingPair.Key.FullName] = JsonConvert.SerializeObject(savingPair.Value);
            // Ticks are 100-nanosecond intervals, which keeps the time as a plain sortable number.
            values[SAVING_DATA_TIME_KEY] = DateTime.UtcNow.Ticks.ToString();

            return JsonConvert.SerializeObject(values);
        }

        protected virtual void BeforeGameSaved(string savingData)
        {
        }

        private void OnGameSaved(bool success)
        {
            CloudServices.KeyValueStoreDidSynchroniseEvent -= OnGameSaved;

            // Clears the string so a later save does not reuse it.
            _savingData = null;

            Debug.Log("[SavingHelper] OnGameSaved: " + success);

            if (_completeHandler != null)
            {
                _completeHandler(success);
                _completeHandler = null;
            }

            // Cleared last, after the handler runs, so a save or load started from inside the
            // handler is refused.
            InAction = false;
        }

        public void LoadGame(OperationCompletedHandler completedHandler)
        {
            Debug.Log("[SavingHelper] LoadGame: ");
            if (!Available)
            {
                completedHandler(false);
                return;
            }

            if (!InitializeServicesIfNeeded(Intent.Load, completedHandler)) return;

            // Same single-operation rule as CompleteSaveGame: a load while another operation runs
            // fails at once.
            if (!InAction)
            {
                InAction = true;
                _completeHandler = completedHandler;
                CloudServices.KeyValueStoreDidSynchroniseEvent += OnGameLoaded;
                NPBinding.CloudServices.Synchronise();
            }
            else
            {
                completedHandler(false);
            }
        }

        private bool InitializeServicesIfNeeded(Intent intent, OperationCompletedHandler completedHandler)
        {
            // Once set, initialisation is not repeated for the life of this component.
            if (Initialized) return true;

            if (!NPBinding.GameServices.LocalUser.IsAuthenticated)
            {
                // Sign-in completes asynchronously, so this returns false and the callback
                // re-enters SaveGame or LoadGame, which then pass the Initialized check.
                NPBinding.GameServices.LocalUser.Authenticate((success, error) =>
                {
                    if (success)
                    {
                        NPBinding.CloudServices.Initialise();
                        Initialized = true;
                        switch (intent)
                        {
                            case Intent.Save:
                                SaveGame(_savingData, completedHandler);
                                break;
                            case Intent.Load:
                                LoadGame(completedHandler);
                                break;
                        }
                    }
                    else
                    {
                        // A failed sign-in reports false and leaves Initialized unset, so the next
                        // call tries again.
                        completedHandler(false);
                    }
                });

                return false;
            }

            NPBinding.CloudServices.Initialise();
            Initialized = true;
            return true;
        }


        private void OnGameLoaded(bool success)
        {
            Debug.Log("[SavingHelper] OnGameLoaded: " + success);
            CloudServices.KeyValueStoreDidSynchroniseEvent -= OnGameLoaded;

            // A missing or empty stored string counts as failure, and no data is applied.
            var result = success && !string.IsNullOrEmpty(NPBinding.CloudServices.GetString(DATA_KEY));
            if (result)
            {
                var savingData = NPBinding.CloudServices.GetString(DATA_KEY);

                DeserializeData(savingData, out var readData, out var saveTime);

                Context.DataHelper.ApplyData(readData);
                AfterGameLoaded(saveTime, readData);
            }

            if (_completeHandler != null)
            {
                _completeHandler(result);
                _completeHandler = null;
            }

            InAction = false;
        }

        protected void DeserializeData(string data, out Dictionary<Type, object[]> readData, out long saveTime)
        {
            // Parses the outer map of type names to inner JSON strings.
            var values =
                JsonConvert.DeserializeObject<Dictionary<string, string>>(NPBinding.CloudServices.GetString(DATA_KEY));
            readData = new Dictionary<Type, object[]>();

            foreach (var savingPair in values)
            {
                Type type = null;
                // Type names are looked up across every loaded assembly, ignoring case; keys that
                // match no type, such as the time entry, are skipped.
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    type = assembly.GetType(savingPair.Key, false, true);
                    if (type != null) break;
                }

                if (type != null)
                    readData[type] =
                        (object[]) JsonConvert.DeserializeObject(savingPair.Value, type.MakeArrayType());
            }

            // A save without a time entry yields 0.
            saveTime = values.ContainsKey(SAVING_DATA_TIME_KEY) ? long.Parse(values[SAVING_DATA_TIME_KEY]) : 0L;
        }

        protected virtual void AfterGameLoaded(long saveTime, Dictionary<Type, object[]> readData)
        {
        }

        protected virtual void OnKeyValueStoreChanged(eCloudDataStoreValueChangeReason reason,
            string[] changedKeys)
        {
        }


        /// <summary>
        /// True when the cloud operation succeeded and, for a load, data was found.
        /// </summary>
        public delegate void OperationCompletedHandler(bool success);

        private enum Intent
        {
            Save,
            Load
        }
    }
}
