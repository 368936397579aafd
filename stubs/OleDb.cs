// Stand-in for the Jet OLE DB provider, which Mono lacks (its System.Data.OleDb throws
// NotImplementedException). Only the members that DataInfo calls, in the provider's own
// namespace, handing the work to SQLite through Mono.Data.Sqlite. The Data Source's drive
// letter stands for the current directory: C:\dir\file.mdb is ./dir/file.mdb.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    internal class OleDbConnection : IDisposable
    {
        internal readonly SqliteConnection Sqlite;
        internal readonly List<SqliteDataReader> Readers = new List<SqliteDataReader>();

        public OleDbConnection(string connectionString)
        {
            string path = Regex.Match(connectionString, @"Data Source=([^;]*)", RegexOptions.IgnoreCase).Groups[1].Value;
            path = Regex.Replace(path, @"^[A-Za-z]:", ".").Replace('\\', '/');
            Sqlite = new SqliteConnection("Data Source=" + path + ";FailIfMissing=True");
        }

        public void Open() { Sqlite.Open(); }

        public void Close()
        {
            foreach (SqliteDataReader reader in Readers) reader.Dispose();
            Readers.Clear();
            Sqlite.Close();
        }

        public void Dispose()
        {
            Close();
            Sqlite.Dispose();
        }
    }

    internal class OleDbParameterCollection
    {
        internal readonly List<object> Values = new List<object>();

        public void AddWithValue(string parameterName, object value) { Values.Add(value); }
    }

    internal class OleDbCommand
    {
        public string CommandText { get; set; }
        public CommandType CommandType { get; set; }
        public OleDbConnection Connection { get; set; }
        public OleDbParameterCollection Parameters { get; } = new OleDbParameterCollection();

        // The ? placeholders are bound in the order that the values were added.
        private SqliteCommand Prepare()
        {
            SqliteCommand command = new SqliteCommand(CommandText, Connection.Sqlite);
            foreach (object value in Parameters.Values) command.Parameters.Add(new SqliteParameter { Value = value });
            return command;
        }

        public int ExecuteNonQuery()
        {
            using (SqliteCommand command = Prepare()) return command.ExecuteNonQuery();
        }

        public OleDbDataReader ExecuteReader()
        {
            SqliteDataReader reader = Prepare().ExecuteReader();
            Connection.Readers.Add(reader);
            return new OleDbDataReader(reader);
        }
    }

    internal class OleDbDataReader
    {
        private readonly SqliteDataReader reader;

        internal OleDbDataReader(SqliteDataReader reader) { this.reader = reader; }

        public bool Read() { return reader.Read(); }

        public string GetString(int ordinal) { return reader.GetString(ordinal); }
    }
}
