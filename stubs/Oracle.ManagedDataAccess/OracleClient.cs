// Small stand-in for Oracle.ManagedDataAccess.Client (Oracle's client): no Oracle server can be had
// here and the package is not served for net48. Only the members OracleDatabase calls. Each command
// goes to PostgreSQL through Npgsql (the connection string is Npgsql's); its SQL runs as it is.
// A reader holds its rows in memory, so that, as with Oracle, a reader left open does not block the
// next command on the same connection.
using System;
using System.Collections.Generic;
using System.Data;
using Npgsql;

namespace Oracle.ManagedDataAccess.Client
{
    public sealed class OracleConnection : IDisposable
    {
        internal readonly NpgsqlConnection Connection;

        public OracleConnection(string connectionString)
        {
            Connection = new NpgsqlConnection(connectionString);
        }

        public ConnectionState State { get { return Connection.State; } }
        public void Open() { Connection.Open(); }
        public void Close() { Connection.Close(); }
        public void Dispose() { Connection.Dispose(); }
    }

    public sealed class OracleCommand : IDisposable
    {
        private readonly NpgsqlCommand command;

        public OracleCommand(string commandText, OracleConnection connection)
        {
            command = new NpgsqlCommand(commandText, connection == null ? null : connection.Connection);
        }

        public int ExecuteNonQuery() { return command.ExecuteNonQuery(); }

        public OracleDataReader ExecuteReader()
        {
            using (NpgsqlDataReader reader = command.ExecuteReader())
            {
                return new OracleDataReader(reader);
            }
        }

        public void Dispose() { command.Dispose(); }
    }

    public sealed class OracleDataReader : IDisposable
    {
        private readonly string[] names;
        private readonly List<object[]> rows = new List<object[]>();
        private int current = -1;

        internal OracleDataReader(NpgsqlDataReader reader)
        {
            names = new string[reader.FieldCount];
            for (int i = 0; i < names.Length; i++) names[i] = reader.GetName(i);
            while (reader.Read())
            {
                object[] row = new object[names.Length];
                reader.GetValues(row);
                rows.Add(row);
            }
        }

        public int FieldCount { get { return names.Length; } }
        public bool Read() { return ++current < rows.Count; }
        public string GetName(int i) { return names[i]; }
        public object this[int i] { get { return rows[current][i]; } }

        // Names match without regard to case (Oracle gives them upper-cased, PostgreSQL lower-cased);
        // an unknown name throws IndexOutOfRangeException, as Oracle's reader does.
        public object this[string name]
        {
            get
            {
                int i = Array.FindIndex(names, n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
                if (i < 0) throw new IndexOutOfRangeException(name);
                return this[i];
            }
        }

        // A NULL or a value of another type throws InvalidCastException, as Oracle's typed getters do.
        public DateTime GetDateTime(int i) { return (DateTime)this[i]; }
        public string GetString(int i) { return (string)this[i]; }
        public void Close() { }
        public void Dispose() { }
    }
}
