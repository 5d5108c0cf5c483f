// Stand-in for SimpleSQL's column attributes (SimpleSQL.PrimaryKeyAttribute, IgnoreAttribute),
// read by Database when it maps a row type to a table.
using System;

namespace SimpleSQL
{
    /// The row's key: an int key is an autoincrement key given on insert; any other is stored as set.
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class PrimaryKeyAttribute : Attribute
    {
    }

    /// A property that is not stored.
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IgnoreAttribute : Attribute
    {
    }
}
