/*
 * Carries values from one scene to the next. Writers put strings or objects into a pending bundle,
 * and every sceneLoaded event makes that bundle the readable one and starts a new, empty pending
 * bundle. A value added before a scene load can be read after that load, and only until the
 * following load replaces it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Mafia.Library.Common
{
    [DisallowMultipleComponent]
    public class SceneData : MonoBehaviour
    {
        private Bundle _activeBundle;
        private Bundle _nextBundle;

        /// <summary>
        /// Re-enabling the component replaces both bundles with empty ones, so anything added
        /// earlier is lost.
        /// </summary>
        private void OnEnable()
        {
            _activeBundle = new Bundle();
            _nextBundle = new Bundle();

            SceneManager.sceneLoaded += OnLevelFinishedLoading;
        }

        private void OnDisable()
        {
            SceneManager.sceneLoaded -= OnLevelFinishedLoading;
        }

        /// <summary>
        /// Runs for every loaded scene, additive loads included, and each call swaps the bundles.
        /// </summary>
        private void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
        {
            _activeBundle = _nextBundle;
            _nextBundle = new Bundle();
        }

        public string GetString(string key)
        {
            return _activeBundle.GetString(key);
        }

        public void AddString(string key, string value)
        {
            _nextBundle.AddString(key, value);
        }

        public object GetObject(string key)
        {
            return _activeBundle.GetObject(key);
        }

        public void AddObject(string key, object value)
        {
            _nextBundle.AddObject(key, value);
        }

        /// <summary>
        /// Strings and objects are kept in separate dictionaries, so one key can hold one of each,
        /// and adding a key that already exists overwrites its value.
        /// </summary>
        public class Bundle
        {
            private readonly Dictionary<string, object> _arbitraryData = new Dictionary<string, object>();
            private readonly Dictionary<string, string> _stringData = new Dictionary<string, string>();

            public string GetString(string key)
            {
                // A missing key returns an empty string rather than throwing.
                return !_stringData.ContainsKey(key) ? "" : _stringData[key];
            }

            public void AddString(string key, string value)
            {
                _stringData[key] = value;
            }

            public object GetObject(string key)
            {
                return !_arbitraryData.ContainsKey(key) ? null : _arbitraryData[key];
            }

            public void AddObject(string key, object value)
            {
                _arbitraryData[key] = value;
            }
        }
    }
}
