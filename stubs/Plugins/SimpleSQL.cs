// Stand-in for the SimpleSQL plug-in (not the plug-in itself): one SQLite file in the data folder, rows mapped to the public properties of a class, handing on to Mono.Data.Sqlite.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Mono.Data.Sqlite;
using UnityEngine;

namespace SimpleSQL
{
    [AttributeUsage(AttributeTargets.Property)] public class PrimaryKeyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Property)] public class NotNullAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Property)] public class IndexedAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Property)] public class IgnoreAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Property)] public class MaxLengthAttribute : Attribute
    {
        public int Value { get; private set; }
        public MaxLengthAttribute(int length) { Value = length; }
    }
    [AttributeUsage(AttributeTargets.Property)] public class DefaultAttribute : Attribute
    {
        public object Value { get; private set; }
        public DefaultAttribute(object value) { Value = value; }
    }

    public class SimpleSQLManager : MonoBehaviour
    {
        private SqliteConnection connection;

        // One file under Application.persistentDataPath.
        private SqliteConnection Connection
        {
            get
            {
                if (connection == null)
                {
                    // The plug-in's manager opens the database file assigned to it in the
                    // Inspector; here the file name is fixed and nothing is copied in.
                    connection = new SqliteConnection("Data Source=" + System.IO.Path.Combine(Application.persistentDataPath, "app.db") + ";Version=3;");
                    connection.Open();
                }
                return connection;
            }
        }

        void OnDestroy()
        {
            if (connection != null) connection.Dispose();
            connection = null;
        }

        private static PropertyInfo[] Columns(Type t)
        {
            // sqlite-net, which SimpleSQL builds on, maps only properties that have a setter; here
            // read-only public properties count as columns too.
            return t.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => !p.IsDefined(typeof(IgnoreAttribute), true)).ToArray();
        }

        private SqliteCommand Command(string sql, object[] args)
        {
            var cmd = Connection.CreateCommand();
            cmd.CommandText = sql;
            foreach (var a in args) cmd.Parameters.Add(new SqliteParameter { Value = a ?? DBNull.Value });
            return cmd;
        }

        public int CreateTable<T>()
        {
            Type t = typeof(T);
            var cols = Columns(t).Select(p =>
            {
                var m = p.GetCustomAttribute<MaxLengthAttribute>(true);
                // Every non-string property gets an integer column here, float and double
                // included, where sqlite-net gives float and double a float column.
                string d = "\"" + p.Name + "\" " + (p.PropertyType != typeof(string) ? "integer" : m != null ? "varchar(" + m.Value + ")" : "text");
                if (p.IsDefined(typeof(PrimaryKeyAttribute), true)) d += " primary key";
                if (p.IsDefined(typeof(NotNullAttribute), true)) d += " not null";
                var def = p.GetCustomAttribute<DefaultAttribute>(true);
                if (def != null) d += " default " + Convert.ToString(def.Value, CultureInfo.InvariantCulture);
                return d;
            });
            int n = Execute("create table if not exists \"" + t.Name + "\" (" + string.Join(", ", cols) + ")");
            foreach (var p in Columns(t).Where(p => p.IsDefined(typeof(IndexedAttribute), true)))
                Execute("create index if not exists \"" + t.Name + "_" + p.Name + "\" on \"" + t.Name + "\" (\"" + p.Name + "\")");
            return n;
        }

        public List<T> Query<T>(string sql, params object[] args)
        {
            var list = new List<T>();
            var props = Columns(typeof(T));
            using (var cmd = Command(sql, args))
            using (var r = cmd.ExecuteReader())
                while (r.Read())
                {
                    var row = Activator.CreateInstance<T>();
                    for (int i = 0; i < r.FieldCount; i++)
                    {
                        var p = props.FirstOrDefault(x => string.Equals(x.Name, r.GetName(i), StringComparison.OrdinalIgnoreCase));
                        object v = r.GetValue(i);
                        if (p != null) p.SetValue(row, v is DBNull ? null : Convert.ChangeType(v, p.PropertyType, CultureInfo.InvariantCulture), null);
                    }
                    list.Add(row);
                }
            return list;
        }

        public T QueryFirst<T>(string sql, params object[] args)
        {
            return Query<T>(sql, args).FirstOrDefault();
        }

        private int Execute(string sql, params object[] args)
        {
            using (var cmd = Command(sql, args)) return cmd.ExecuteNonQuery();
        }

        public int InsertOrReplace(object obj)
        {
            var cols = Columns(obj.GetType());
            return Execute("insert or replace into \"" + obj.GetType().Name + "\" (" + string.Join(", ", cols.Select(p => "\"" + p.Name + "\"")) + ") values ("
                + string.Join(", ", cols.Select(p => "?")) + ")", cols.Select(p => p.GetValue(obj, null)).ToArray());
        }

        public int Delete<T>(object primaryKey)
        {
            return Execute("delete from \"" + typeof(T).Name + "\" where \"" + Columns(typeof(T)).First(p => p.IsDefined(typeof(PrimaryKeyAttribute), true)).Name + "\" = ?", primaryKey);
        }
    }
}
