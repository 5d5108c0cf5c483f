// Stand-in for UnityEngine.Serialization.FormerlySerializedAsAttribute: names a field's old
// serialized name; it changes nothing here.
using System;

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}
