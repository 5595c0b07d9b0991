/*
 * Reads and writes rows of the HotelUser table through the SQLHelper utility: it looks up a stored
 * password by user name, inserts a name/password pair, and lists every user. Each method builds
 * parameterized SQL text and makes one helper call with SQLHelper.SQLConnString. The class keeps
 * no state between calls. The helper's argument order differs: ExecuteScalar and ExecuteReader
 * take the command type before the SQL text, while ExecuteNonQuery takes it after.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DBUtility;
using System.Data.SqlClient;
using System.Data;
using Model;
using IDAL;

namespace SQLServerDAL
{
    /// <summary>
    /// 酒店管理系统登陆用户的类
    /// </summary>
    public class HotelUserService:IHotelUser
    {
        private const string PARM_USER_NAME = "@userName"; //登陆账户名
        private const string PARM_PASSWORD = "@passWord"; //密码

        /// <summary>
        /// Returns the Password of the row whose UserName equals userName, or string.Empty when the
        /// helper yields null or an empty string. A null userName is sent as an empty string rather
        /// than NULL.
        /// </summary>
        public string GetUserPasswordByUserName(string userName)
        {
            StringBuilder strSql = new StringBuilder();
            string password = string.Empty;
            
            strSql.Append("select Password from HotelUser where UserName=").Append(PARM_USER_NAME);

            try
            {
                SqlParameter[] parameters = new SqlParameter[1];
                parameters[0] = new SqlParameter(PARM_USER_NAME, SqlDbType.NVarChar);
                parameters[0].Value = userName ?? string.Empty;

                string passwordString = SQLHelper.ExecuteScalar(SQLHelper.SQLConnString, CommandType.Text, strSql.ToString(), parameters);

                if (!string.IsNullOrEmpty(passwordString))
                {
                    password = passwordString;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return password;
        }
        
        public bool AddUser(HotelUser user)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into HotelUser(UserName,Password) values(");
            strSql.Append("@userName,");
            strSql.Append(PARM_PASSWORD);

            int result = 0;

            try
            {
                SqlParameter[] parameters = new SqlParameter[2];

                parameters[0] = new SqlParameter(PARM_USER_NAME, SqlDbType.NVarChar);

                parameters[1] = new SqlParameter(PARM_PASSWORD, SqlDbType.NVarChar);

                parameters[0].Value = user.UserName;
                parameters[1].Value = user.PassWord;

                strSql.Append(")");

                result = SQLHelper.ExecuteNonQuery(SQLHelper.SQLConnString, strSql.ToString(), CommandType.Text, parameters);
            }
            catch (Exception e)
            {
                throw e;
            }

            if (result > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Maps every HotelUser row to a HotelUser in reader order. GetString throws on a NULL
        /// column. Any failure is rethrown as a plain Exception whose message is the original
        /// message followed by its stack trace, so callers see neither the original exception type
        /// nor its inner exception.
        /// </summary>
        public IList<HotelUser> GetAllUsers()
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select UserName,Password from HotelUser");

            IList<HotelUser> list = new List<HotelUser>();

            try
            {
                using SqlDataReader reader = SQLHelper.ExecuteReader(SQLHelper.SQLConnString, CommandType.Text,strSql.ToString());

                while (reader.Read())
                {
                    HotelUser user = new HotelUser();
                    user.UserName = reader.GetString(0);
                    user.PassWord = reader.GetString(1);
                    list.Add(user);
                }
                reader.Close();
            }
            catch (Exception e)
            {
                list = null;
                throw new Exception(e.Message + e.StackTrace);
            }
            return list;
        }
    }
}
