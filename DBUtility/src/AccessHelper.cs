/*
 * Runs OleDb commands against the database that a connection string names, opening a new
 * connection on every call. ExecuteNonQuery and ExecuteScalar close their connection through using
 * before they return. ExecuteReader instead leaves the connection open and passes it to the
 * reader, which closes it when the reader is closed. All three build their command through
 * PrepareCommand, which opens the connection and attaches the parameters. ExecuteNonQuery takes
 * the command text before the command type, while the other two take the type first.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.OleDb;

namespace DBUtility
{
    /// <summary>
    /// Access 数据库操作的帮助类，连接字符串取自配置项 AccessConnString
    /// </summary>
    public abstract class AccessHelper
    {
        /// <summary>
        /// This is read once, when the class is first used; it is null if the setting is absent.
        /// </summary>
        public static readonly string AccessConnString = ConfigurationManager.AppSettings["AccessConnString"];

        //执行命令，返回受影响的行数
        public static int ExecuteNonQuery(string connectionString, string cmdText, CommandType cmdType, params OleDbParameter[] commandParameters)
        {
            // The connection is disposed when the block exits, which happens after the count has
            // been computed.
            using (OleDbConnection conn = new OleDbConnection(connectionString))
            {
                return PrepareCommand(conn, cmdType, cmdText, commandParameters).ExecuteNonQuery();
            }
        }

        //执行命令，返回第一行第一列的值
        public static string ExecuteScalar(string connectionString, CommandType cmdType, string cmdText, params OleDbParameter[] commandParameters)
        {
            using (OleDbConnection conn = new OleDbConnection(connectionString))
            {
                object val = PrepareCommand(conn, cmdType, cmdText, commandParameters).ExecuteScalar();
                // A query that returns no rows gives null here, while a database null arrives as
                // DBNull, whose ToString is the empty string.
                return val == null ? null : val.ToString();
            }
        }

        //执行查询，返回打开的读取器，关闭读取器时同时关闭连接
        public static OleDbDataReader ExecuteReader(string connectionString, CommandType cmdType, string cmdText, params OleDbParameter[] commandParameters)
        {
            OleDbConnection conn = new OleDbConnection(connectionString);
            try
            {
                // CloseConnection ties the connection's life to the reader, so the caller must
                // close or dispose the reader.
                return PrepareCommand(conn, cmdType, cmdText, commandParameters).ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                // If opening or executing throws, no reader owns the connection yet, so it is
                // closed here before the exception is rethrown.
                conn.Close();
                throw;
            }
        }

        private static OleDbCommand PrepareCommand(OleDbConnection conn, CommandType cmdType, string cmdText, OleDbParameter[] cmdParms)
        {
            // The connection must be open before the command runs, and every public method depends
            // on this step.
            conn.Open();
            OleDbCommand cmd = new OleDbCommand(cmdText, conn);
            cmd.CommandType = cmdType;
            // A null array, as when a caller passes null for the params argument, adds no
            // parameters.
            if (cmdParms != null)
                cmd.Parameters.AddRange(cmdParms);
            return cmd;
        }
    }
}
