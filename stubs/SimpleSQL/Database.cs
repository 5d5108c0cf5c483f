// Stand-in for SimpleSQL's database (the SimpleSQL manager that the game's DataHelper uses): a
// SQLite file whose tables are the stored row types, handed on to sqlite-net (SQLite namespace).
// sqlite-net knows only its own attributes, so the statements are built here from the row type's
// properties and SimpleSQL's attributes; every value goes in as a parameter. Rows are read back
// through sqlite-net's mapping of the type, which sets the properties from the columns by name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SQLite;

namespace SimpleSQL
{
    /// A SQLite database file whose tables are the stored row types.
    public class Database : IDisposable
    {
        private readonly SQLiteConnection _connection;

        /// Opens or creates the file.
        public Database(string path)
        {
            _connection = new SQLiteConnection(path);
        }

        /// Creates the row type's table if it is missing: one column per public read/write
        /// property without [Ignore]; the [PrimaryKey] int property is an autoincrement key.
        public void CreateTable(Type rowType)
        {
            var columns = Columns(rowType).Select(p =>
            {
                string declaration = Quote(p.Name) + " " + SqlType(p.PropertyType);
                if (IsKey(p))
                    declaration += IsAutoIncrement(p) ? " primary key autoincrement not null" : " primary key not null";
                return declaration;
            });
            _connection.Execute("create table if not exists " + Quote(rowType.Name) + " (" + string.Join(", ", columns) + ")");
        }

        /// Every row, ordered by primary key.
        public List<object> GetAll(Type rowType)
        {
            TableMapping mapping = _connection.GetMapping(rowType);
            return _connection.Query(mapping, "select * from " + Quote(rowType.Name) + " order by " + Quote(Key(rowType).Name));
        }

        /// Inserts the row, or replaces the one with its key. A row whose int key is 0 is inserted
        /// and gets a new key, written back into the object.
        public void InsertOrReplace(object row)
        {
            Type rowType = row.GetType();
            PropertyInfo key = Key(rowType);
            bool newRow = IsAutoIncrement(key) && (int)key.GetValue(row) == 0;
            PropertyInfo[] columns = Columns(rowType).Where(p => !(newRow && p == key)).ToArray();

            string sql = (newRow ? "insert into " : "insert or replace into ") + Quote(rowType.Name)
                + " (" + string.Join(", ", columns.Select(p => Quote(p.Name))) + ") values ("
                + string.Join(", ", columns.Select(p => "?")) + ")";
            _connection.Execute(sql, columns.Select(p => p.GetValue(row)).ToArray());

            if (newRow)
                key.SetValue(row, (int)_connection.ExecuteScalar<long>("select last_insert_rowid()"));
        }

        /// Deletes the row with this row's key.
        public void Delete(object row)
        {
            Type rowType = row.GetType();
            PropertyInfo key = Key(rowType);
            _connection.Execute("delete from " + Quote(rowType.Name) + " where " + Quote(key.Name) + " = ?", key.GetValue(row));
        }

        public void DeleteAll(Type rowType)
        {
            _connection.Execute("delete from " + Quote(rowType.Name));
        }

        public void Dispose()
        {
            _connection.Dispose();
        }

        private static IEnumerable<PropertyInfo> Columns(Type rowType) =>
            rowType.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 && !p.IsDefined(typeof(IgnoreAttribute), true));

        private static PropertyInfo Key(Type rowType) =>
            Columns(rowType).FirstOrDefault(IsKey)
            ?? throw new ArgumentException(rowType.Name + " has no [PrimaryKey] property", nameof(rowType));

        private static bool IsKey(PropertyInfo property) => property.IsDefined(typeof(PrimaryKeyAttribute), true);

        private static bool IsAutoIncrement(PropertyInfo key) => key.PropertyType == typeof(int);

        private static string SqlType(Type type)
        {
            if (type == typeof(bool) || type == typeof(int) || type == typeof(long) || type.IsEnum)
                return "integer";
            if (type == typeof(float) || type == typeof(double))
                return "float";
            if (type == typeof(string))
                return "varchar";
            if (type == typeof(DateTime))
                return "bigint";
            throw new NotSupportedException("Can't store a property of type " + type);
        }

        private static string Quote(string name) => "\"" + name + "\"";
    }
}
