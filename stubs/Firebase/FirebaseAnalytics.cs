// Stand-in for Firebase Analytics (Firebase.Analytics.FirebaseAnalytics, Parameter): logs each
// event with its parameters.
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    /// <summary>
    /// Only these two LogEvent overloads exist here; Firebase also offers ones taking one parameter
    /// name and value directly.
    /// </summary>
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name)
        {
            Debug.Log("[Firebase] LogEvent " + name);
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Debug.Log("[Firebase] LogEvent " + name + " {" + string.Join(", ", parameters.Select(p => p.ToString())) + "}");
        }
    }

    public class Parameter
    {
        public Parameter(string name, double value) : this(name, (object) value) { }
        public Parameter(string name, long value) : this(name, (object) value) { }
        public Parameter(string name, string value) : this(name, (object) value) { }

        private readonly string _name;
        private readonly object _value;

        private Parameter(string name, object value)
        {
            _name = name;
            _value = value;
        }

        public override string ToString() => _name + "=" + _value;
    }
}
