// STAND-IN for System.Data.SqlClient with a SQL Server, which this machine lacks. The connection string's
// AttachDbFilename is a SQLite file; Data Source and the security keys are ignored. T-SQL adapted:
// `int identity(1,1)` is an autonumber key, `+` beside a string literal joins strings, `go` lines separate
// batches, and `create procedure NAME ... as BODY` is kept in the database, its BODY run by a command of
// CommandType.StoredProcedure.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using Stubs;

namespace System.Data.SqlClient
{
    public class SqlConnection : StandInConnection
    {
        /// <summary>
        /// This stub reads only AttachDbFilename, as a SQLite file; the real SqlConnection connects
        /// to the server named by Data Source and uses the security keys.
        /// </summary>
        public SqlConnection(string connectionString) : base(connectionString, "AttachDbFilename") { }

        public SqlCommand CreateCommand() { return new SqlCommand(null, this); }

        internal override string Translate(string sql)
        {
            // In real T-SQL an identity column and + concatenation run as written; this stub
            // rewrites them for SQLite.
            sql = Regex.Replace(sql, @"\bint\s+identity\s*\([^)]*\)(\s+primary\s+key\b)?", "integer primary key autoincrement", RegexOptions.IgnoreCase);
            return Regex.Replace(sql, @"\+(?=\s*')|(?<='\s*)\+", "||");
        }

        internal override IEnumerable<string> Batches(string script)
        {
            // Splitting on go lines is done by this stub; the real SqlCommand sends the whole
            // text, and a go line is not T-SQL.
            foreach (string batch in Regex.Split(script, @"^\s*go\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
            {
                Match procedure = Regex.Match(batch, @"^\s*create\s+proc(?:edure)?\s+(\w+)\b.*?\bas\b(.*)$", RegexOptions.Singleline | RegexOptions.IgnoreCase);
                if (procedure.Success)
                    Keep(procedure.Groups[1].Value, procedure.Groups[2].Value);
                else if (batch.Trim().Length > 0)
                    yield return Translate(batch);
            }
        }

        private void Keep(string name, string body)
        {
            SqliteCommand cmd = Sqlite.CreateCommand();
            cmd.CommandText = "create table if not exists StandInProcedure(Name text primary key, Body text);" +
                              "insert or replace into StandInProcedure(Name, Body) values($name, $body)";
            cmd.Parameters.AddWithValue("$name", name);
            cmd.Parameters.AddWithValue("$body", body);
            cmd.ExecuteNonQuery();
        }

        internal string Body(string name)
        {
            SqliteCommand cmd = Sqlite.CreateCommand();
            cmd.CommandText = "select Body from StandInProcedure where Name = $name";
            cmd.Parameters.AddWithValue("$name", name);
            return Guard(() => cmd.ExecuteScalar() as string) ?? throw Fail("Could not find stored procedure '" + name + "'.");
        }

        internal override Exception Fail(string message) { return new SqlException(message); }
    }

    public class SqlParameter : StandInParameter
    {
        /// <summary>
        /// This stub drops the type, whereas the real SqlParameter keeps it as its SqlDbType.
        /// </summary>
        public SqlParameter(string parameterName, SqlDbType dbType) : base(parameterName) { }
    }

    public class SqlParameterCollection : List<SqlParameter>
    {
        public SqlParameter Add(string parameterName, SqlDbType sqlDbType)
        {
            SqlParameter parameter = new SqlParameter(parameterName, sqlDbType);
            Add(parameter);
            return parameter;
        }
    }

    public class SqlCommand : StandInCommand<SqlParameterCollection>
    {
        public SqlCommand(string cmdText, SqlConnection connection)
        {
            CommandText = cmdText;
            Link = connection;
        }

        public SqlConnection Connection { get => (SqlConnection)Link; set => Link = value; }

        /// <summary>
        /// For a stored procedure, the real SqlCommand asks the server to run the procedure by
        /// name; this stub instead reads the body that Keep saved in a table and runs it as text.
        /// </summary>
        internal override string Sql => CommandType == CommandType.StoredProcedure ? Connection.Body(CommandText) : CommandText;

        public SqlDataReader ExecuteReader(CommandBehavior behavior = CommandBehavior.Default)
        {
            return new SqlDataReader(Reader(), Link, behavior);
        }
    }

    public class SqlDataReader : StandInReader
    {
        internal SqlDataReader(SqliteDataReader reader, StandInConnection link, CommandBehavior behavior) : base(reader, link, behavior) { }
    }

    public class SqlDataAdapter
    {
        public SqlDataAdapter(string selectCommandText, SqlConnection selectConnection)
        {
            SelectCommand = new SqlCommand(selectCommandText, selectConnection);
        }

        public SqlCommand SelectCommand { get; }

        public int Fill(DataSet dataSet, string srcTable) { return SelectCommand.Fill(dataSet, srcTable); }
    }

    public class SqlException : DbException
    {
        internal SqlException(string message) : base(message) { }
    }
}
