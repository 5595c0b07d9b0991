/*
 * Maps rows of the RoomType table to RoomType objects and writes them back. Reads open a
 * SqlConnection per call and copy columns by position. Writes go through
 * SQLHelper.ExecuteNonQuery, or through a stored procedure for deletion. Prices are doubles on the
 * model but are read with GetInt32 and sent as SqlDbType.Int. RoomOperatorService calls
 * SelectRoomTypeByID for every room it loads and SelectRoomTypeByTypeName before every room insert
 * or update.
 */
using System;
using System.Data.SqlClient;
using Model;
using System.Data;
using System.Collections.Generic;
using DBUtility;
using System.Text;
using IDAL;

namespace SQLServerDAL
{
    /// <summary>
    /// 房间类型类的操作类
    /// </summary>
    public class RoomTypeOperatorService:IRoomType
    {        
        // sql操作

        private const string INSERT_INTO_ROOMTYPE = "insert into RoomType(TypeName,TypePrice,IsAddBed,AddBedPrice,Remark) values(";

        private const string PARM_TYPE_ID = "@TypeId"; //房间类型ID
        private const string PARM_TYPE_NAME = "@typeName"; //房间类型名称
        private const string PARM_TYPE_PRICE = "@typePrice";  //房间类型的价格
        private const string PARM_IS_ADD_BED = "@isAddBed"; //是否可以加床。
        private const string PARM_ADD_BED_PRICE = "@addBedPrice"; //加床的费用
        private const string PARM_REMARK = "@remark"; //备注

        /// <summary>
        /// Reassigned at the start of each method, so they only hold the most recent call's
        /// connection, adapter or command.
        /// </summary>
        private SqlConnection _con = null;
        private SqlDataAdapter _adapter = null;
        private SqlCommand _cmd = null;

        /// <summary>
        /// 获取所有房间类型的全部信息。 备注只显示40个字符串。
        /// </summary>
        /// <returns></returns>
        public IList<RoomType> SelectAllDataByRoomType()
        {
            _con = new SqlConnection(SQLHelper.SQLConnString);
            // Remark is cut to its first 40 characters in SQL. Rows come back in no specified
            // order because there is no ORDER BY.
            string sql = "select TypeId,TypeName,TypePrice,IsAddBed,AddBedPrice,SubString(Remark,1,40) as ShortRemark from RoomType ";

            IList<RoomType> list = new List<RoomType>();

            if (_con != null)
            {
                try
                {
                    _con.Open();
                    _adapter = new SqlDataAdapter(sql, _con);
                    DataSet ds = new DataSet();
                    _adapter.Fill(ds, "RoomType");

                    for (int i = 0; i < ds.Tables["RoomType"].Rows.Count; i++)
                    {

                        RoomType roomtype = new RoomType();
                        roomtype.Typeid=Convert.ToInt32(ds.Tables["RoomType"].Rows[i][0]);
                        roomtype.Typename=ds.Tables["RoomType"].Rows[i][1].ToString();
                        roomtype.Typeprice = Convert.ToDouble(ds.Tables["RoomType"].Rows[i][2]);
                        roomtype.Isaddbed=ds.Tables["RoomType"].Rows[i][3].ToString();
                        roomtype.Addbedprice = Convert.ToDouble(ds.Tables["RoomType"].Rows[i][4]);
                        // A NULL Remark arrives as DBNull, whose ToString gives an empty string.
                        roomtype.Remark = ds.Tables["RoomType"].Rows[i][5].ToString();
                        
                        list.Add(roomtype);
                    }
                }
                catch (SqlException e)
                {
                    list = null;
                    throw e;
                }
                finally
                {
                    _con.Close();
                }
            }

            return list;
        }        

        /// <summary>
        /// 根据房间类型的Id, 获取此房间类型信息。
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public RoomType SelectRoomTypeByID(int id)
        {
            _con = new SqlConnection(SQLHelper.SQLConnString);
            // select * returns the full Remark. The positional reads assume the column order
            // TypeId, TypeName, TypePrice, IsAddBed, AddBedPrice, Remark.
            string sql = "select * from RoomType where TypeId=" + PARM_TYPE_ID;
            RoomType roomtype = null;

            if (_con != null)
            {
                try
                {
                    _con.Open();
                    _adapter = new SqlDataAdapter(sql, _con);

                    _cmd = new SqlCommand(sql, _con);
                    _cmd.Parameters.Add(PARM_TYPE_ID, SqlDbType.Int).Value = id;

                    using SqlDataReader reader = _cmd.ExecuteReader();

                    // Returns null when no type has this id. RoomOperatorService stores that null
                    // as the room's TypeId.
                    if (reader.Read())
                    {
                        roomtype = new RoomType();

                        roomtype.Typeid = reader.GetInt32(0);
                        roomtype.Typename = reader.GetString(1);
                        // GetInt32 throws if the price column is not an int or is NULL. The int is
                        // then widened to double, so 120 becomes 120.0.
                        roomtype.Typeprice = Convert.ToDouble(reader.GetInt32(2));
                        roomtype.Isaddbed = reader.GetString(3);
                        roomtype.Addbedprice = Convert.ToDouble(reader.GetInt32(4));
                        // Reading through the indexer and ToString turns a NULL Remark into an
                        // empty string instead of throwing, as GetString would.
                        roomtype.Remark = reader[5].ToString();

                        reader.Close();
                    }
                    
                }
                catch (SqlException e)
                {
                    roomtype = null;
                    throw e;
                }
                finally
                {
                    _con.Close();
                }
            }

            return roomtype;
        }
        /// <summary>
        /// 按房间类型名称去查询房间类型
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public RoomType SelectRoomTypeByTypeName(string name)
        {
            _con = new SqlConnection(SQLHelper.SQLConnString);
            // An exact match on TypeName. If several types share a name, only the first row the
            // reader returns is used.
            string sql = "select * from RoomType where TypeName="+PARM_TYPE_NAME;
            RoomType roomtype = null;

            if (_con != null)
            {
                try
                {
                    _con.Open();
                    _adapter = new SqlDataAdapter(sql, _con);

                    _cmd = new SqlCommand(sql, _con);
                    _cmd.Parameters.Add(PARM_TYPE_NAME, SqlDbType.VarChar).Value = name;

                    using SqlDataReader reader = _cmd.ExecuteReader();

                    if (reader.Read())
                    {
                        roomtype = new RoomType();

                        roomtype.Typeid = reader.GetInt32(0);
                        roomtype.Typename = reader.GetString(1);
                        roomtype.Typeprice = Convert.ToDouble(reader.GetInt32(2));
                        roomtype.Isaddbed = reader.GetString(3);
                        roomtype.Addbedprice = Convert.ToDouble(reader.GetInt32(4));
                        roomtype.Remark = reader[5].ToString();

                        reader.Close();
                    }

                }
                catch (SqlException e)
                {
                    roomtype = null;
                    throw e;
                }
                finally
                {
                    _con.Close();
                }
            }

            return roomtype;
        }

        /// <summary>
        /// As an explicit interface implementation, this method can only be called through an
        /// IRoomType reference, not through a RoomTypeOperatorService variable.
        /// </summary>
        IList<RoomType> IRoomType.GetRoomTypeByTypeName(string name)
        {
            _con = new SqlConnection(SQLHelper.SQLConnString);
            // No wildcard is added, so the caller supplies any LIKE pattern. "Dou%" matches names
            // starting with "Dou", while a name without wildcards matches that exact name.
            string sql = "select * from RoomType where TypeName like " + PARM_TYPE_NAME;

            IList<RoomType> list = null;

            if (_con != null)
            {
                try
                {
                    _con.Open();
                    _adapter = new SqlDataAdapter(sql, _con);
                    _cmd = new SqlCommand(sql, _con);
                    _cmd.Parameters.Add(PARM_TYPE_NAME, SqlDbType.VarChar).Value = name ?? string.Empty;
                    using SqlDataReader reader = _cmd.ExecuteReader();
                    
                    // Returns null rather than an empty list when nothing matches, so callers must
                    // check for null before iterating.
                    if (!reader.HasRows)
                    {
                        list = null;
                    }
                    else
                    {
                        list = new List<RoomType>();
                        while (reader.Read())
                        {
                            RoomType roomtype = new RoomType();
                            roomtype.Typeid = reader.GetInt32(0);
                            roomtype.Typename = reader.GetString(1);
                            roomtype.Typeprice = Convert.ToDouble(reader.GetInt32(2));
                            roomtype.Isaddbed = reader.GetString(3);
                            roomtype.Addbedprice = Convert.ToDouble(reader.GetInt32(4));
                            roomtype.Remark = reader[5].ToString();

                            list.Add(roomtype);
                        }
                        reader.Close();
                    }
                   
                }
                catch(SqlException e)
                {
                    list = null;
                    throw e;
                }
                finally
                {
                    _con.Close();
                }
            }

            return list;
        }
        /// <summary>
        /// 插入房间类型
        /// </summary>
        /// <param name="roomtype">房间类型实体类</param>
        /// <returns></returns>
        public bool InsertRoomTypeValues(RoomType roomtype)
        {
            int result = 0;
            StringBuilder strSql = new StringBuilder();
            // Produces "insert into RoomType(TypeName,TypePrice,IsAddBed,AddBedPrice,Remark)
            // values(@typeName,@typePrice,@isAddBed,@addBedPrice,@remark)".
            strSql.Append(INSERT_INTO_ROOMTYPE).Append(PARM_TYPE_NAME).Append(",").Append(PARM_TYPE_PRICE)
                .Append(",").Append(PARM_IS_ADD_BED).Append(",").Append(PARM_ADD_BED_PRICE).Append(",")
                .Append(PARM_REMARK).Append(")");

            try
            {
                SqlParameter[] parameters = CreateParameters();

                // Values are set by index in CreateParameters order. Typeprice and Addbedprice go
                // into SqlDbType.Int parameters.
                parameters[0].Value = roomtype.Typename;
                parameters[1].Value = roomtype.Typeprice;
                parameters[2].Value = roomtype.Isaddbed;
                parameters[3].Value = roomtype.Addbedprice;
                parameters[4].Value = roomtype.Remark;
                parameters[5].Value = roomtype.Typeid;

                result = SQLHelper.ExecuteNonQuery(SQLHelper.SQLConnString, strSql.ToString(), CommandType.Text, parameters);

            }
            catch (SqlException e)
            {
                throw e;
            }
            if (result > 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// 修改房间类型值
        /// </summary>
        /// <param name="roomtype">房间类型值</param>
        /// <returns></returns>
        public bool ModifyRoomTypeValues(RoomType roomtype)
        {
            int result = 0;

            StringBuilder strSql = new StringBuilder();
            // The SET list uses the first five CreateParameters placeholders. The WHERE clause
            // uses @TypeId, which is the sixth.
            strSql.Append("update RoomType set TypeName=").Append(PARM_TYPE_NAME).Append(",TypePrice=").Append(PARM_TYPE_PRICE);
            strSql.Append(",IsAddBed=").Append(PARM_IS_ADD_BED).Append(",AddBedPrice=").Append(PARM_ADD_BED_PRICE).Append(",Remark=").Append(PARM_REMARK);
            strSql.Append(" where TypeId=").Append(PARM_TYPE_ID);

            try
            {
                SqlParameter[] parameters = CreateParameters();


                parameters[0].Value = roomtype.Typename;
                parameters[1].Value = roomtype.Typeprice;
                parameters[2].Value = roomtype.Isaddbed;
                parameters[3].Value = roomtype.Addbedprice;
                parameters[4].Value = roomtype.Remark;
                // Typeid identifies the row to update. Without a matching id, no row changes and
                // the method returns false.
                parameters[5].Value = roomtype.Typeid;

                result = SQLHelper.ExecuteNonQuery(SQLHelper.SQLConnString, strSql.ToString(), CommandType.Text, parameters);

            }
            catch(SqlException e)
            {
               throw e;
            }
            if (result > 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// 删除房间类型，需要保证此编号的房间类型是存在的。
        /// </summary>
        /// <param name="roomtype">房间类型</param>
        /// <returns></returns>
        public bool DeleteRoomTypeValues(RoomType roomtype)
        {
            int result = 0;

            // Deletion runs the stored procedure proc_delete, with CommandType.StoredProcedure,
            // instead of inline SQL. It receives only the @TypeId parameter.
            string strSql = "proc_delete";

            try
            {
                SqlParameter[] spa = new SqlParameter[1];
                spa[0] = new SqlParameter(PARM_TYPE_ID, SqlDbType.Int);

                spa[0].Value = roomtype.Typeid;
                
                result = SQLHelper.ExecuteNonQuery(SQLHelper.SQLConnString, strSql, CommandType.StoredProcedure, spa);

            }
            catch (SqlException e)
            {
                throw e;
            }
            // True only when the helper reports a positive count. For a stored procedure, that
            // count comes from the statements the procedure runs.
            if (result > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 创建SqlParameter
        /// </summary>
        /// <returns></returns>
        private SqlParameter[] CreateParameters()
        {
            // Builds a new array on each call. Index order is name, price, add-bed flag, add-bed
            // price, remark, type id. Insert and update both assign values by these indexes.
            SqlParameter[] parameters = new SqlParameter[6];
            parameters[0] = new SqlParameter(PARM_TYPE_NAME, SqlDbType.VarChar);
            parameters[1] = new SqlParameter(PARM_TYPE_PRICE, SqlDbType.Int);
            parameters[2] = new SqlParameter(PARM_IS_ADD_BED, SqlDbType.VarChar);
            parameters[3] = new SqlParameter(PARM_ADD_BED_PRICE, SqlDbType.Int);
            parameters[4] = new SqlParameter(PARM_REMARK, SqlDbType.VarChar);
            parameters[5] = new SqlParameter(PARM_TYPE_ID, SqlDbType.Int);
            return parameters;
        }
    }
}
