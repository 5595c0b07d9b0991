/*
 * Reads and writes the HotelUser table through AccessHelper, binding the account and password as
 * OleDb parameters. A password can be fetched for one account, a new account and password pair can
 * be inserted, and every pair can be listed. Each call passes the helper's connection string, and
 * no state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Text;
using IDAL;
using System.Data;
using System.Data.OleDb;
using DBUtility;

namespace AccessDAL
{
    public class AccessHotelUserService : IHotelUser
    {
        private AccessRoomTypeOperatorService roomTypeOp = new AccessRoomTypeOperatorService();

        private const string PARM_ACCOUNT_ID = "@accountID";
        private const string PARM_PAW = "@paw";
        public string GetUserPasswordByUserName(string userName)
        {
          
            StringBuilder strBui = new StringBuilder();
            string password = string.Empty;


            // Selects the password column for one account; when no row matches, the method returns
            // string.Empty rather than null.
            strBui.Append("select Paw from HotelUser where AccountID=").Append(PARM_ACCOUNT_ID);

            try
            {
                OleDbParameter[] oleParm = new OleDbParameter[1];
                oleParm[0] = new OleDbParameter(PARM_ACCOUNT_ID, OleDbType.VarChar);
                // A null user name is sent as an empty string, so the parameter always has a
                // value.
                oleParm[0].Value = userName ?? string.Empty;
                string passwordString = AccessHelper.ExecuteScalar(AccessHelper.AccessConnString, CommandType.Text, strBui.ToString(), oleParm);
                if (!string.IsNullOrEmpty(passwordString))
                {
                    password = passwordString;
                }
            }
            catch (Exception ex)
            {
               
                throw ex;
            }

            return password;
        }

        public bool AddUser(Model.HotelUser user)
        {
            StringBuilder strSql = new StringBuilder();

            strSql.Append("insert into HotelUser(AccountID,Paw) values(");
            strSql.Append("@accountID,");
            strSql.Append("@paw)");

            int rint = 0;
            try
            {
                OleDbParameter[] _oleParms = new OleDbParameter[2];
                _oleParms[0] = new OleDbParameter(PARM_ACCOUNT_ID, OleDbType.VarChar);
                _oleParms[1] = new OleDbParameter(PARM_PAW, OleDbType.VarChar);


                _oleParms[0].Value = user.UserName;
                _oleParms[1].Value = user.PassWord;
                // Unlike the ExecuteScalar and ExecuteReader overloads used here, this helper
                // takes the SQL text before the command type.
                rint = AccessHelper.ExecuteNonQuery(AccessHelper.AccessConnString, strSql.ToString(), CommandType.Text, _oleParms);
            }
            catch (Exception ex)
            {
                throw ex;
            }



            // Success means the database reported at least one inserted row.
            if (rint > 0)
                return true;
            else
                return false;
        }

        public IList<Model.HotelUser> GetAllUsers()
        {
           

            StringBuilder strSql = new StringBuilder();

            strSql.Append("select AccountID,Paw from HotelUser");

            IList<Model.HotelUser> users = new List<Model.HotelUser>();

            try
            {
                using OleDbDataReader _dr = AccessHelper.ExecuteReader(AccessHelper.AccessConnString, CommandType.Text, strSql.ToString(),null);

                while (_dr.Read())
                {

                    Model.HotelUser user = new Model.HotelUser();

                    // GetString throws when a column is null, so one row with a null AccountID or
                    // Paw stops the whole listing.
                    user.UserName = _dr.GetString(0);
                    user.PassWord = _dr.GetString(1);

                    users.Add(user);
                }
                _dr.Close();

            }
            catch (OleDbException oleE)
            {
                users = null;
                // Only OleDb errors are wrapped into a plain Exception that carries the message
                // and stack text; other exceptions propagate unchanged.
                throw new Exception(oleE.Message + oleE.StackTrace);
            }

            return users;
        }
    }
}
