/*
 * Mirrors AccessHelper with SqlClient types: each call opens its own SqlConnection from the given
 * string. ExecuteNonQuery and ExecuteScalar dispose their connection before returning.
 * ExecuteReader hands its open connection to a reader that closes it on Close. PrepareCommand
 * opens the connection and attaches the parameters for all three. The order of the text and type
 * arguments differs between ExecuteNonQuery and the other two methods.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace DBUtility
{
    /// <summary>
    /// SQL Server 数据库操作的帮助类，连接字符串取自配置项 SQLConnString
    /// </summary>
    public abstract class SQLHelper
    {
        /// <summary>
        /// This is loaded when the class is first touched; a missing setting leaves it null.
        /// </summary>
        public static readonly string SQLConnString = ConfigurationManager.AppSettings["SQLConnString"];

        //执行命令，返回受影响的行数
        public static int ExecuteNonQuery(string connectionString, string cmdText, CommandType cmdType, params SqlParameter[] commandParameters)
        {
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                // The affected-row count is returned while the connection is still open, and the
                // using block then closes it.
                return PrepareCommand(conn, cmdType, cmdText, commandParameters).ExecuteNonQuery();
            }
        }

        //执行命令，返回第一行第一列的值
        public static string ExecuteScalar(string connectionString, CommandType cmdType, string cmdText, params SqlParameter[] commandParameters)
        {
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                object val = PrepareCommand(conn, cmdType, cmdText, commandParameters).ExecuteScalar();
                // No rows gives null, and a DBNull value becomes the empty string through
                // ToString.
                return val == null ? null : val.ToString();
            }
        }

        //执行查询，返回打开的读取器，关闭读取器时同时关闭连接
        public static SqlDataReader ExecuteReader(string connectionString, CommandType cmdType, string cmdText, params SqlParameter[] commandParameters)
        {
            SqlConnection conn = new SqlConnection(connectionString);
            try
            {
                // The reader owns the connection from here on, so closing the reader also closes
                // the connection.
                return PrepareCommand(conn, cmdType, cmdText, commandParameters).ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                // Without this close, a failure in opening or executing would leave the connection
                // open with no owner.
                conn.Close();
                throw;
            }
        }

        private static SqlCommand PrepareCommand(SqlConnection conn, CommandType cmdType, string cmdText, SqlParameter[] cmdParms)
        {
            // Opening here means every caller gets a command that is ready to execute.
            conn.Open();
            SqlCommand cmd = new SqlCommand(cmdText, conn);
            cmd.CommandType = cmdType;
            // Passing null for the params argument skips adding parameters.
            if (cmdParms != null)
                cmd.Parameters.AddRange(cmdParms);
            return cmd;
        }
    }
}
