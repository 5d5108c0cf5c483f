using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SimpleSQL;
using UnityEngine;

namespace Mafia.Library.Data
{
    /// <summary>
    /// Stores the rows of every type that GetDatabaseTypes lists in an SQLite file in
    /// Application.persistentDataPath, and named long and double values as HashedLong and
    /// HashedDouble rows. The file is opened on first use, and every change is written at once.
    /// </summary>
    [DisallowMultipleComponent]
    public class DataHelper : MonoBehaviour
    {
        private const string DATABASE_FILE = "game.db";

        /// <summary>
        /// UTC ticks of the last time the app went to the background or quit.
        /// </summary>
        private const string PAUSE_TIME_PREF = "DataHelper_pause_time";

        private Database _database;
        private List<Type> _databaseTypes;

        private readonly Dictionary<string, HashedLong> _longs = new Dictionary<string, HashedLong>();
        private readonly Dictionary<string, HashedDouble> _doubles = new Dictionary<string, HashedDouble>();

        /// <summary>
        /// Subclasses call the base and add their own row types.
        /// </summary>
        protected virtual List<Type> GetDatabaseTypes()
        {
            return new List<Type> { typeof(HashedLong), typeof(HashedDouble) };
        }

        public List<T> Get<T>()
        {
            EnsureOpen();
            return _database.GetAll(typeof(T)).Cast<T>().ToList();
        }

        /// <summary>
        /// Inserts or replaces the row by its runtime type and primary key; a new row gets its Id.
        /// </summary>
        public void Set<T>(T row)
        {
            EnsureOpen();
            _database.InsertOrReplace(row);
        }

        public void Delete<T>(T row)
        {
            EnsureOpen();
            _database.Delete(row);
        }

        /// <summary>
        /// A key never set reads 0.
        /// </summary>
        public long GetLong(string key)
        {
            EnsureOpen();
            return _longs.TryGetValue(key, out var row) ? row.Value : 0L;
        }

        public void SetLong(string key, long value)
        {
            EnsureOpen();
            if (!_longs.TryGetValue(key, out var row))
            {
                row = new HashedLong { PrefName = key };
                _longs[key] = row;
            }

            row.Value = value;
            _database.InsertOrReplace(row);
        }

        /// <summary>
        /// Adds delta to the stored value and returns the new value.
        /// </summary>
        public long AppendLong(string key, long delta)
        {
            var value = GetLong(key) + delta;
            SetLong(key, value);
            return value;
        }

        public double GetDouble(string key)
        {
            EnsureOpen();
            return _doubles.TryGetValue(key, out var row) ? row.Value : 0d;
        }

        public double AppendDouble(string key, double delta)
        {
            var value = GetDouble(key) + delta;
            SetDouble(key, value);
            return value;
        }

        /// <summary>
        /// UTC ticks of the last time the app went to the background or quit; 0 if it never did.
        /// </summary>
        public long GetPauseTime()
        {
            return GetLong(PAUSE_TIME_PREF);
        }

        /// <summary>
        /// Every registered type with all its rows, for a cloud save.
        /// </summary>
        public Dictionary<Type, object[]> GetData()
        {
            EnsureOpen();
            var data = new Dictionary<Type, object[]>();
            foreach (var type in _databaseTypes)
                data[type] = _database.GetAll(type).ToArray();
            return data;
        }

        /// <summary>
        /// Replaces the stored rows of each registered type given; other types are left as they are.
        /// </summary>
        public void ApplyData(Dictionary<Type, object[]> data)
        {
            EnsureOpen();
            foreach (var pair in data)
            {
                if (!_databaseTypes.Contains(pair.Key)) continue;

                _database.DeleteAll(pair.Key);
                foreach (var row in pair.Value)
                    _database.InsertOrReplace(row);
            }

            LoadValues();
        }

        private void SetDouble(string key, double value)
        {
            EnsureOpen();
            if (!_doubles.TryGetValue(key, out var row))
            {
                row = new HashedDouble { PrefName = key };
                _doubles[key] = row;
            }

            row.Value = value;
            _database.InsertOrReplace(row);
        }

        private void EnsureOpen()
        {
            if (_database != null) return;

            _database = new Database(Path.Combine(Application.persistentDataPath, DATABASE_FILE));
            _databaseTypes = GetDatabaseTypes();
            foreach (var type in _databaseTypes)
                _database.CreateTable(type);

            LoadValues();
        }

        private void LoadValues()
        {
            _longs.Clear();
            foreach (HashedLong row in _database.GetAll(typeof(HashedLong)))
                _longs[row.PrefName] = row;

            _doubles.Clear();
            foreach (HashedDouble row in _database.GetAll(typeof(HashedDouble)))
                _doubles[row.PrefName] = row;
        }

        private void OnApplicationPause(bool pause)
        {
            if (pause) SetLong(PAUSE_TIME_PREF, DateTime.UtcNow.Ticks);
        }

        private void OnApplicationQuit()
        {
            SetLong(PAUSE_TIME_PREF, DateTime.UtcNow.Ticks);
        }

        private void OnDestroy()
        {
            if (_database == null) return;

            _database.Dispose();
            _database = null;
        }
    }
}
