// Stand-in for Mono.Data.Sqlite (the SQLite provider shipped with Unity's Mono): the few members
// DbAccess uses, handing every call on to NuGet Microsoft.Data.Sqlite.
using System;
using Ms = Microsoft.Data.Sqlite;

namespace Mono.Data.Sqlite
{
    public class SqliteConnection : IDisposable
    {
        internal readonly Ms.SqliteConnection Inner;

        // Mono accepts "URI=file:path" (the Android form); Microsoft.Data.Sqlite wants "Data Source=path".
        public SqliteConnection(string connectionString)
        {
            string cs = connectionString;
            if (cs.StartsWith("URI=file:", StringComparison.OrdinalIgnoreCase))
            {
                cs = "Data Source=" + cs.Substring("URI=file:".Length);
            }
            Inner = new Ms.SqliteConnection(cs);
        }

        public void Open() { Inner.Open(); }
        public void Close() { Inner.Close(); }
        public SqliteCommand CreateCommand() { return new SqliteCommand(Inner.CreateCommand()); }
        public void Dispose() { Inner.Dispose(); }
    }

    public class SqliteCommand : IDisposable
    {
        internal readonly Ms.SqliteCommand Inner;
        internal SqliteCommand(Ms.SqliteCommand inner) { Inner = inner; }

        public string CommandText
        {
            get { return Inner.CommandText; }
            set { Inner.CommandText = value; }
        }

        public SqliteParameterCollection Parameters { get { return new SqliteParameterCollection(Inner.Parameters); } }
        public int ExecuteNonQuery() { return Inner.ExecuteNonQuery(); }
        public SqliteDataReader ExecuteReader() { return new SqliteDataReader(Inner.ExecuteReader()); }
        public void Dispose() { Inner.Dispose(); }
    }

    public class SqliteParameterCollection
    {
        private readonly Ms.SqliteParameterCollection inner;
        internal SqliteParameterCollection(Ms.SqliteParameterCollection inner) { this.inner = inner; }

        /// <summary>
        /// A null value is passed as DBNull.Value, because Microsoft.Data.Sqlite rejects a
        /// parameter whose Value is null when the command runs, while Mono's provider binds null as
        /// SQL NULL.
        /// </summary>
        public void AddWithValue(string name, object value) { inner.AddWithValue(name, value ?? DBNull.Value); }
    }

    public class SqliteDataReader : IDisposable
    {
        private readonly Ms.SqliteDataReader inner;
        internal SqliteDataReader(Ms.SqliteDataReader inner) { this.inner = inner; }

        public int FieldCount { get { return inner.FieldCount; } }
        public bool Read() { return inner.Read(); }
        public bool IsDBNull(int i) { return inner.IsDBNull(i); }
        public object GetValue(int i) { return inner.GetValue(i); }
        public void Close() { inner.Close(); }
        public void Dispose() { inner.Dispose(); }
    }
}
