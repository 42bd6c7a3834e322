// Stand-in for the SimpleSQL plug-in (not the plug-in itself): one SQLite file in the data folder, rows mapped to the public properties of a class, handing on to Mono.Data.Sqlite.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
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
        // File name under Application.persistentDataPath.
        public string databaseFile = "app.db";
        private SqliteConnection connection;
        private readonly object gate = new object();

        private SqliteConnection Connection
        {
            get
            {
                if (connection == null)
                {
                    string path = System.IO.Path.Combine(Application.persistentDataPath, databaseFile);
                    Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
                    connection = new SqliteConnection("Data Source=" + path + ";Version=3;");
                    connection.Open();
                }
                return connection;
            }
        }

        void OnDestroy()
        {
            lock (gate) { if (connection != null) connection.Dispose(); connection = null; }
        }

        private static PropertyInfo[] Columns(Type t)
        {
            return t.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetIndexParameters().Length == 0 && !p.IsDefined(typeof(IgnoreAttribute), true)).ToArray();
        }

        private static PropertyInfo Key(Type t)
        {
            var k = Columns(t).FirstOrDefault(p => p.IsDefined(typeof(PrimaryKeyAttribute), true));
            if (k == null) throw new InvalidOperationException(t.Name + " has no [PrimaryKey]");
            return k;
        }

        private static string SqlType(PropertyInfo p)
        {
            Type t = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
            if (t == typeof(string))
            {
                var m = p.GetCustomAttribute<MaxLengthAttribute>(true);
                return m != null ? "varchar(" + m.Value + ")" : "text";
            }
            if (t == typeof(float) || t == typeof(double) || t == typeof(decimal)) return "real";
            if (t == typeof(byte[])) return "blob";
            if (t == typeof(DateTime)) return "datetime";
            return "integer";
        }

        private static string Literal(object v)
        {
            if (v == null) return "NULL";
            if (v is string s) return "'" + s.Replace("'", "''") + "'";
            if (v is bool b) return b ? "1" : "0";
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        private static object ToDb(object v)
        {
            if (v == null) return DBNull.Value;
            if (v is Enum) return Convert.ToInt64(v);
            if (v is bool b) return b ? 1 : 0;
            return v;
        }

        private static object FromDb(object v, Type type)
        {
            Type t = Nullable.GetUnderlyingType(type) ?? type;
            if (v == null || v is DBNull) return t.IsValueType && t == type ? Activator.CreateInstance(t) : null;
            if (t.IsInstanceOfType(v)) return v;
            if (t.IsEnum) return Enum.ToObject(t, Convert.ToInt64(v, CultureInfo.InvariantCulture));
            if (t == typeof(bool)) return Convert.ToInt64(v, CultureInfo.InvariantCulture) != 0;
            if (t == typeof(DateTime)) return Convert.ToDateTime(v, CultureInfo.InvariantCulture);
            return Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
        }

        private SqliteCommand Command(string sql, object[] args)
        {
            var cmd = Connection.CreateCommand();
            cmd.CommandText = sql;
            foreach (var a in args ?? new object[0]) cmd.Parameters.Add(new SqliteParameter { Value = ToDb(a) });
            return cmd;
        }

        private static object Make(Type t)
        {
            var c = t.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null);
            if (c != null) return c.Invoke(null);
            c = t.GetConstructors().FirstOrDefault(k => k.GetParameters().All(p => p.IsOptional));
            if (c != null) return c.Invoke(c.GetParameters().Select(p => p.DefaultValue).ToArray());
            return System.Runtime.Serialization.FormatterServices.GetUninitializedObject(t);
        }

        public int CreateTable<T>()
        {
            Type t = typeof(T);
            var cols = Columns(t).Select(p =>
            {
                string d = "\"" + p.Name + "\" " + SqlType(p);
                if (p.IsDefined(typeof(PrimaryKeyAttribute), true)) d += " primary key";
                if (p.IsDefined(typeof(NotNullAttribute), true)) d += " not null";
                var def = p.GetCustomAttribute<DefaultAttribute>(true);
                if (def != null) d += " default " + Literal(def.Value);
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
            lock (gate)
                using (var cmd = Command(sql, args))
                using (var r = cmd.ExecuteReader())
                    while (r.Read())
                    {
                        object row = Make(typeof(T));
                        for (int i = 0; i < r.FieldCount; i++)
                        {
                            var p = props.FirstOrDefault(x => string.Equals(x.Name, r.GetName(i), StringComparison.OrdinalIgnoreCase));
                            var set = p == null ? null : p.GetSetMethod(true);
                            if (set != null) set.Invoke(row, new[] { FromDb(r.GetValue(i), p.PropertyType) });
                        }
                        list.Add((T)row);
                    }
            return list;
        }

        public T QueryFirst<T>(string sql, params object[] args)
        {
            return Query<T>(sql, args).FirstOrDefault();
        }

        public int Execute(string sql, params object[] args)
        {
            lock (gate) using (var cmd = Command(sql, args)) return cmd.ExecuteNonQuery();
        }

        private int Write(string verb, object obj)
        {
            var cols = Columns(obj.GetType()).Where(p => p.CanRead).ToArray();
            return Execute(verb + " into \"" + obj.GetType().Name + "\" (" + string.Join(", ", cols.Select(p => "\"" + p.Name + "\"")) + ") values ("
                + string.Join(", ", cols.Select(p => "?")) + ")", cols.Select(p => p.GetValue(obj, null)).ToArray());
        }

        public int Insert(object obj) { return Write("insert", obj); }
        public int InsertOrReplace(object obj) { return Write("insert or replace", obj); }

        public int UpdateTable(object obj)
        {
            Type t = obj.GetType();
            var key = Key(t);
            var cols = Columns(t).Where(p => p.CanRead && p != key).ToArray();
            var args = cols.Select(p => p.GetValue(obj, null)).Concat(new[] { key.GetValue(obj, null) }).ToArray();
            return Execute("update \"" + t.Name + "\" set " + string.Join(", ", cols.Select(p => "\"" + p.Name + "\" = ?")) + " where \"" + key.Name + "\" = ?", args);
        }

        public int Delete<T>(object primaryKey)
        {
            return Execute("delete from \"" + typeof(T).Name + "\" where \"" + Key(typeof(T)).Name + "\" = ?", primaryKey);
        }
    }
}
