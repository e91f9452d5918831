// Stand-in for the SimpleSQL plugin (SimpleSQLManager and its result types), over the
// registry package sqlite-net-pcl: its SQLiteConnection does the work.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using SQLite;
using UnityEngine;

namespace SimpleSQL
{
    // Marks the primary key property of a record. sqlite-net only honours its own attribute type,
    // so SimpleSQLManager looks this one up itself (table DDL, UpdateTable, Delete, Get).
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class PrimaryKeyAttribute : Attribute
    {
    }

    public class SimpleDataColumn
    {
        public string name;

        public SimpleDataColumn(string name)
        {
            this.name = name;
        }
    }

    public class SimpleDataRow
    {
        private readonly SimpleDataTable table;
        private readonly object[] values;

        public SimpleDataRow(SimpleDataTable table, object[] values)
        {
            this.table = table;
            this.values = values;
        }

        public object this[int index]
        {
            get { return values[index]; }
        }

        // null for a column the row lacks
        public object this[string columnName]
        {
            get
            {
                int index = table.columns.FindIndex(c => c.name == columnName);
                return index < 0 ? null : values[index];
            }
        }
    }

    public class SimpleDataTable
    {
        public List<SimpleDataColumn> columns = new List<SimpleDataColumn>();
        public List<SimpleDataRow> rows = new List<SimpleDataRow>();
    }

    // The DB file is Path.Combine(overrideBasePath, workingName); it is opened when the object
    // becomes active (or on first use) and closed when the object is destroyed.
    public class SimpleSQLManager : MonoBehaviour
    {
        public string overrideBasePath;
        public string workingName;

        private SQLiteConnection connection;

        private void OnEnable()
        {
            Open();
        }

        private void OnDestroy()
        {
            if (connection != null)
            {
                connection.Close();
                connection = null;
            }
        }

        private SQLiteConnection Connection
        {
            get
            {
                Open();
                return connection;
            }
        }

        private void Open()
        {
            if (connection != null)
            {
                return;
            }
            Directory.CreateDirectory(overrideBasePath);
            connection = new SQLiteConnection(Path.Combine(overrideBasePath, workingName));
        }

        public void BeginTransaction()
        {
            Connection.BeginTransaction();
        }

        public void Commit()
        {
            Connection.Commit();
        }

        // Creates the table of T if it is missing, with T's [PrimaryKey] property as its primary key.
        public int CreateTable<T>()
        {
            TableMapping map = Connection.GetMapping(typeof(T));
            var declarations = new List<string>();
            foreach (var column in map.Columns)
            {
                declarations.Add(Orm.SqlDecl(column, connection.StoreDateTimeAsTicks, connection.StoreTimeSpanAsTicks));
            }
            var pk = PrimaryKeyColumn(map, false);
            if (pk != null)
            {
                declarations.Add(string.Format("PRIMARY KEY (\"{0}\")", pk.Name));
            }
            string query = string.Format("CREATE TABLE IF NOT EXISTS \"{0}\" ({1})", map.TableName, string.Join(", ", declarations));
            return connection.Execute(query);
        }

        // Replaces a row with the same primary key.
        public int Insert(object obj)
        {
            return Connection.InsertOrReplace(obj);
        }

        public int UpdateTable(object obj)
        {
            TableMapping map = Connection.GetMapping(obj.GetType());
            var pk = PrimaryKeyColumn(map, true);
            var sets = new List<string>();
            var args = new List<object>();
            foreach (var column in map.Columns)
            {
                if (column != pk)
                {
                    sets.Add(string.Format("\"{0}\" = ?", column.Name));
                    args.Add(column.GetValue(obj));
                }
            }
            args.Add(pk.GetValue(obj));
            string query = string.Format("UPDATE \"{0}\" SET {1} WHERE \"{2}\" = ?", map.TableName, string.Join(", ", sets), pk.Name);
            return connection.Execute(query, args.ToArray());
        }

        public int Delete<T>(T objectToDelete)
        {
            TableMapping map = Connection.GetMapping(typeof(T));
            var pk = PrimaryKeyColumn(map, true);
            string query = string.Format("DELETE FROM \"{0}\" WHERE \"{1}\" = ?", map.TableName, pk.Name);
            return connection.Execute(query, pk.GetValue(objectToDelete));
        }

        public int Execute(string query, params object[] args)
        {
            return Connection.Execute(query, args);
        }

        // The row with this primary key, or null (default) when there is none.
        public T Get<T>(object pk) where T : new()
        {
            TableMapping map = Connection.GetMapping(typeof(T));
            var pkColumn = PrimaryKeyColumn(map, true);
            string query = string.Format("SELECT * FROM \"{0}\" WHERE \"{1}\" = ? LIMIT 1", map.TableName, pkColumn.Name);
            List<T> result = connection.Query<T>(query, pk);
            return result.Count > 0 ? result[0] : default(T);
        }

        public List<T> Query<T>(string query, params object[] args) where T : new()
        {
            return Connection.Query<T>(query, args);
        }

        public T QueryFirstRecord<T>(out bool recordExists, string query, params object[] args) where T : new()
        {
            if (typeof(T) == typeof(object))
            {
                // sqlite-net maps no plain object: the record is then the row itself
                var table = QueryGeneric(query, args);
                recordExists = table.rows.Count > 0;
                return recordExists ? (T)(object)table.rows[0] : default(T);
            }
            List<T> result = Connection.Query<T>(query, args);
            recordExists = result.Count > 0;
            return recordExists ? result[0] : default(T);
        }

        // Rows as plain values: long, double, string, byte[] or null, as SQLite stores them.
        public SimpleDataTable QueryGeneric(string query, params object[] args)
        {
            var table = new SimpleDataTable();
            var stmt = SQLite3.Prepare2(Connection.Handle, query);
            try
            {
                for (int i = 0; i < args.Length; i++)
                {
                    Bind(stmt, i + 1, args[i]);
                }
                int count = SQLite3.ColumnCount(stmt);
                for (int i = 0; i < count; i++)
                {
                    table.columns.Add(new SimpleDataColumn(SQLite3.ColumnName16(stmt, i)));
                }
                SQLite3.Result step;
                while ((step = SQLite3.Step(stmt)) == SQLite3.Result.Row)
                {
                    var values = new object[count];
                    for (int i = 0; i < count; i++)
                    {
                        values[i] = ColumnValue(stmt, i);
                    }
                    table.rows.Add(new SimpleDataRow(table, values));
                }
                if (step != SQLite3.Result.Done)
                {
                    throw SQLiteException.New(step, SQLite3.GetErrmsg(connection.Handle));
                }
            }
            finally
            {
                SQLite3.Finalize(stmt);
            }
            return table;
        }

        private static void Bind(SQLitePCL.sqlite3_stmt stmt, int index, object value)
        {
            if (value == null)
            {
                SQLite3.BindNull(stmt, index);
            }
            else if (value is string text)
            {
                SQLite3.BindText(stmt, index, text, -1, new IntPtr(-1));
            }
            else if (value is byte[] bytes)
            {
                SQLite3.BindBlob(stmt, index, bytes, bytes.Length, new IntPtr(-1));
            }
            else if (value is float || value is double)
            {
                SQLite3.BindDouble(stmt, index, Convert.ToDouble(value));
            }
            else
            {
                SQLite3.BindInt64(stmt, index, Convert.ToInt64(value));
            }
        }

        private static object ColumnValue(SQLitePCL.sqlite3_stmt stmt, int index)
        {
            switch (SQLite3.ColumnType(stmt, index))
            {
                case SQLite3.ColType.Integer:
                    return SQLite3.ColumnInt64(stmt, index);
                case SQLite3.ColType.Float:
                    return SQLite3.ColumnDouble(stmt, index);
                case SQLite3.ColType.Text:
                    return SQLite3.ColumnString(stmt, index);
                case SQLite3.ColType.Blob:
                    return SQLite3.ColumnByteArray(stmt, index);
                default:
                    return null;
            }
        }

        // The column of the [PrimaryKey] property (SimpleSQL's attribute), or null when there is none.
        private static TableMapping.Column PrimaryKeyColumn(TableMapping map, bool required)
        {
            foreach (PropertyInfo prop in map.MappedType.GetProperties())
            {
                if (prop.IsDefined(typeof(PrimaryKeyAttribute), true))
                {
                    return map.FindColumnWithPropertyName(prop.Name);
                }
            }
            if (required)
            {
                throw new InvalidOperationException(map.TableName + " has no primary key");
            }
            return null;
        }
    }
}
