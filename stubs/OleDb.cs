// STAND-IN for System.Data.OleDb with Access's Jet engine, which this machine lacks (the real package
// works on Windows only). The connection string's Data Source is a SQLite file; Provider is ignored.
// Jet dialect adapted: a `counter` column is an autonumber key, `delete * from` is `delete from`.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using Stubs;

namespace System.Data.OleDb
{
    /// <summary>
    /// These two names are all this stub offers, whereas the real OleDbType enumeration has many
    /// more.
    /// </summary>
    public enum OleDbType { Integer, VarChar }

    public class OleDbConnection : StandInConnection
    {
        /// <summary>
        /// This stub reads only Data Source, as a SQLite file; the real OleDbConnection requires a
        /// Provider keyword and passes the string to that OLE DB provider.
        /// </summary>
        public OleDbConnection(string connectionString) : base(connectionString, "Data Source") { }

        public OleDbCommand CreateCommand() { return new OleDbCommand(null, this); }

        internal override string Translate(string sql)
        {
            sql = Regex.Replace(sql, @"\bcounter(\s+primary\s+key)?\b", "integer primary key autoincrement", RegexOptions.IgnoreCase);
            return Regex.Replace(sql, @"\bdelete\s+\*\s+from\b", "delete from", RegexOptions.IgnoreCase);
        }

        internal override Exception Fail(string message) { return new OleDbException(message); }
    }

    public class OleDbParameter : StandInParameter
    {
        /// <summary>
        /// This stub drops the type, unlike the real OleDbParameter, which keeps it as its
        /// OleDbType.
        /// </summary>
        public OleDbParameter(string name, OleDbType dataType) : base(name) { }
    }

    public class OleDbParameterCollection : List<OleDbParameter>
    {
        public OleDbParameter Add(string parameterName, OleDbType oleDbType)
        {
            OleDbParameter parameter = new OleDbParameter(parameterName, oleDbType);
            Add(parameter);
            return parameter;
        }
    }

    public class OleDbCommand : StandInCommand<OleDbParameterCollection>
    {
        public OleDbCommand(string cmdText, OleDbConnection connection)
        {
            CommandText = cmdText;
            Link = connection;
        }

        public OleDbConnection Connection { get => (OleDbConnection)Link; set => Link = value; }

        public OleDbDataReader ExecuteReader(CommandBehavior behavior = CommandBehavior.Default)
        {
            return new OleDbDataReader(Reader(), Link, behavior);
        }
    }

    public class OleDbDataReader : StandInReader
    {
        internal OleDbDataReader(SqliteDataReader reader, StandInConnection link, CommandBehavior behavior) : base(reader, link, behavior) { }
    }

    public class OleDbDataAdapter
    {
        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
        {
            SelectCommand = new OleDbCommand(selectCommandText, selectConnection);
        }

        public OleDbCommand SelectCommand { get; }

        public int Fill(DataSet dataSet, string srcTable) { return SelectCommand.Fill(dataSet, srcTable); }
    }

    public class OleDbException : DbException
    {
        internal OleDbException(string message) : base(message) { }
    }
}
