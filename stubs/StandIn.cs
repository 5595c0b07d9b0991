// STAND-IN, not the real client: the shared core of the two stand-ins in this folder (OleDb.cs for the
// Jet engine, SqlClient.cs for SQL Server; this machine has neither). Each hands its SQL, translated from
// its store's dialect, to Microsoft.Data.Sqlite on a SQLite file. Only the members that the DALs and
// DBUtility call are here.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace Stubs
{
    public abstract class StandInConnection : IDisposable
    {
        internal readonly SqliteConnection Sqlite;

        protected StandInConnection(string connectionString, string fileKey)
        {
            DbConnectionStringBuilder keys = new DbConnectionStringBuilder { ConnectionString = connectionString };
            Sqlite = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = (string)keys[fileKey], Pooling = false }.ToString());
        }

        public void Open() { Guard(() => { Sqlite.Open(); return 0; }); }
        public void Close() { Sqlite.Close(); }
        public void Dispose() { Sqlite.Close(); }

        // The store's dialect as SQLite takes it.
        internal abstract string Translate(string sql);
        // A script, as its batches, each translated.
        internal virtual IEnumerable<string> Batches(string script) { yield return Translate(script); }
        // The store's exception type, which the DALs catch.
        internal abstract Exception Fail(string message);

        internal T Guard<T>(Func<T> work)
        {
            try
            {
                return work();
            }
            catch (Exception e) when (e is SqliteException || e is InvalidOperationException)
            {
                throw Fail(e.Message);
            }
        }
    }

    public abstract class StandInParameter
    {
        internal readonly string Name;
        protected StandInParameter(string name) { Name = name; }
        public object Value { get; set; }
    }

    public abstract class StandInCommand<TParameters> where TParameters : IEnumerable<StandInParameter>, new()
    {
        internal StandInConnection Link;
        public string CommandText { get; set; }
        public CommandType CommandType { get; set; } = CommandType.Text;
        public TParameters Parameters { get; } = new TParameters();

        internal virtual string Sql => CommandText;

        // Parameters bind by name; one whose Value is unset is not sent, so SQL that uses it fails.
        private SqliteCommand Prepare(string sql)
        {
            SqliteCommand cmd = Link.Sqlite.CreateCommand();
            cmd.CommandText = sql;
            foreach (StandInParameter p in Parameters)
                if (p.Value != null)
                    cmd.Parameters.AddWithValue(p.Name, p.Value);
            return cmd;
        }

        public int ExecuteNonQuery()
        {
            return Link.Guard(() =>
            {
                int rows = 0;
                foreach (string batch in Link.Batches(Sql))
                    rows += Prepare(batch).ExecuteNonQuery();
                return rows;
            });
        }

        public object ExecuteScalar() { return Link.Guard(() => Prepare(Link.Translate(Sql)).ExecuteScalar()); }

        internal SqliteDataReader Reader() { return Link.Guard(() => Prepare(Link.Translate(Sql)).ExecuteReader()); }

        internal int Fill(DataSet dataSet, string srcTable)
        {
            return Link.Guard(() =>
            {
                using (SqliteDataReader reader = Reader())
                {
                    DataTable table = dataSet.Tables.Add(srcTable);
                    for (int i = 0; i < reader.FieldCount; i++)
                        table.Columns.Add(reader.GetName(i), typeof(object));
                    while (reader.Read())
                    {
                        object[] row = new object[reader.FieldCount];
                        reader.GetValues(row);
                        table.Rows.Add(row);
                    }
                    return table.Rows.Count;
                }
            });
        }
    }

    public abstract class StandInReader : IDisposable
    {
        private readonly SqliteDataReader reader;
        private readonly StandInConnection link;
        private readonly bool closeConnection;

        internal StandInReader(SqliteDataReader reader, StandInConnection link, CommandBehavior behavior)
        {
            this.reader = reader;
            this.link = link;
            closeConnection = behavior == CommandBehavior.CloseConnection;
        }

        public bool HasRows => reader.HasRows;
        public bool Read() { return link.Guard(() => reader.Read()); }
        public int GetInt32(int i) { return reader.GetInt32(i); }
        public string GetString(int i) { return reader.GetString(i); }
        public object this[int i] => reader[i];

        public void Close()
        {
            reader.Close();
            if (closeConnection)
                link.Close();
        }

        public void Dispose() { Close(); }
    }
}
