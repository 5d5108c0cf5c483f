using System;
using System.Collections.Generic;

namespace Mafia.Library
{
    /// <summary>
    /// Key/value payload of a Messenger broadcast; Set returns the bundle so calls chain.
    /// </summary>
    public class Bundle
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public Bundle Set(string key, object value)
        {
            _values[key] = value;
            return this;
        }

        /// <summary>
        /// A missing key gives default(T); a number stored as another numeric type is converted.
        /// </summary>
        public T Get<T>(string key)
        {
            if (!_values.TryGetValue(key, out var value) || value == null) return default(T);

            if (value is T typed) return typed;

            return (T) Convert.ChangeType(value, typeof(T));
        }
    }
}
