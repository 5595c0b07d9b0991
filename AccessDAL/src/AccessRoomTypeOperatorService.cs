/*
 * Maps the RoomType table to RoomType model objects: it lists all types, finds one by id or by
 * exact name, searches names with LIKE, and inserts, updates and deletes rows through
 * AccessHelper. Reads open a new OleDbConnection held in the _con field, run a command or adapter,
 * and close the connection in a finally block. The room service uses the by-id and by-name lookups
 * to translate between a room's TypeID column and its RoomType. Writes share a six-entry parameter
 * array from CreateParameters whose order must follow the placeholders in each SQL text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.OleDb;
using DBUtility;
using IDAL;

namespace AccessDAL
{
    /// <summary>
    /// 操作RoomType表的类
    /// </summary>
    public class AccessRoomTypeOperatorService : IRoomType
    {
        /// <summary>
        /// Replaced on every read call, so an instance holds only the most recent connection,
        /// adapter and command.
        /// </summary>
        OleDbConnection _con = null;
        OleDbDataAdapter _adapter = null;
        OleDbCommand _cmd = null;


        /// <summary>
        /// InsertRoomTypeValues completes this prefix with the placeholders and the closing
        /// parenthesis.
        /// </summary>
        private const string INSERT_INTO_ROOMTYPE = "insert into RoomType(TypeName,TypePrice,IsAddBed,AddBedPrice,Remark) values(";

        /// <summary>
        /// The names mirror the SQL placeholders, but OleDb binds by position, so only order within
        /// the arrays matters.
        /// </summary>
        private const string PARM_TYPE_ID = "@TypeId";

        private const string PARM_TYPE_NAME = "@typeName";

        private const string PARM_TYPE_PRICE = "@typePrice";

        private const string PARM_IS_ADD_BED = "@isAddBed";

        private const string PARM_ADD_BED_PRICE = "@addBedPrice";

        private const string PARM_REMARK = "@remark";
        #region 数据库查询所有客房类型名，类型价，是否加床，加床价，备注
        //数据库查询所有客房类型名，类型价，是否加床，加床价，备注
        public IList<Model.RoomType> SelectAllDataByRoomType()
        {
            _con = new OleDbConnection(AccessHelper.AccessConnString);
            // select * makes the loop depend on the table's column order: TypeId, TypeName,
            // TypePrice, IsAddBed, AddBedPrice, Remark.
            string _sql = "select * from RoomType ";

            IList<Model.RoomType> roomTypes = new List<Model.RoomType>();

            if (_con != null)
            {
                try
                {
                    _con.Open();
                    _adapter = new OleDbDataAdapter(_sql, _con);

                    DataSet ds = new DataSet();
                    _adapter.Fill(ds, "RoomType");

                    // One RoomType per row; an empty table yields an empty list, not null.
                    for (int i = 0; i < ds.Tables["RoomType"].Rows.Count; i++)
                    {
                        Model.RoomType roomType = new Model.RoomType();

                        roomType.Typeid = Convert.ToInt32(ds.Tables["RoomType"].Rows[i][0]);
                        roomType.Typename = ds.Tables["RoomType"].Rows[i][1].ToString();
                        // Prices are converted from the boxed value to double, so any numeric
                        // column type is accepted; Isaddbed is kept as text.
                        roomType.Typeprice = Convert.ToDouble(ds.Tables["RoomType"].Rows[i][2]);
                        roomType.Isaddbed = ds.Tables["RoomType"].Rows[i][3].ToString();
                        roomType.Addbedprice = Convert.ToDouble(ds.Tables["RoomType"].Rows[i][4]);
                        roomType.Remark = ds.Tables["RoomType"].Rows[i][5].ToString();

                        roomTypes.Add(roomType);

                    }
                }
                catch (OleDbException oleE)
                {
                    // Only OleDbException is caught here; conversion errors such as a null price
                    // propagate directly, while finally still closes the connection.
                    roomTypes = null;
                    throw oleE;
                }
                finally
                {
                    _con.Close();
                }
            }

            return roomTypes;
        }
        #endregion

        #region 根据ID查询具体信息
        //根据ID查询具体信息
        public Model.RoomType SelectRoomTypeByID(int id)
        {
            // Each call opens and closes its own connection, and the room service makes one such
            // call for every room row it maps.
            _con = new OleDbConnection(AccessHelper.AccessConnString);
            string sql = "select * from RoomType where TypeId=@TypeId";
            Model.RoomType _roomType = null;

            if (_con != null)
            {
                try
                {
                    _con.Open();

                    _adapter = new OleDbDataAdapter(sql, _con);

                    _cmd = new OleDbCommand(sql, _con);
                    // Bound as an OleDb Integer; with no matching row the method returns null,
                    // which the room service stores as the room's TypeId.
                    _cmd.Parameters.Add(PARM_TYPE_ID, OleDbType.Integer).Value = id;
                    using OleDbDataReader _dr = _cmd.ExecuteReader();

                    if (_dr.Read())
                    {
                        _roomType = new Model.RoomType();
                        _roomType.Typeid = _dr.GetInt32(0);
                        _roomType.Typename = _dr.GetString(1);
                        // GetInt32 requires the price columns to hold integers; the value is then
                        // widened to double for the model.
                        _roomType.Typeprice = Convert.ToDouble(_dr.GetInt32(2));
                        _roomType.Isaddbed = _dr.GetString(3);
                        _roomType.Addbedprice = Convert.ToDouble(_dr.GetInt32(4));
                        // The indexer with ToString accepts a null remark, where GetString would
                        // throw.
                        _roomType.Remark = _dr[5].ToString();

                        _dr.Close();
                    }
                }
                catch (OleDbException oleE)
                {
                    _roomType = null;
                    throw oleE;
                }
                finally
                {
                    _con.Close();
                }
            }

            return _roomType;
        }
        #endregion

        #region 根据typeName查询类型信息
        //根据typeName查询类型信息
        public Model.RoomType SelectRoomTypeByTypeName(string name)
        {
            _con = new OleDbConnection(AccessHelper.AccessConnString);
            // Exact match that reads only the first row; the room service uses it to turn a type
            // name into an id when saving rooms.
            string sql = "select * from RoomType where TypeName=@typeName";
            Model.RoomType _roomType = null;

            if (_con != null)
            {
                try
                {
                    _con.Open();

                    _adapter = new OleDbDataAdapter(sql, _con);

                    _cmd = new OleDbCommand(sql, _con);
                    // The name is passed as given, while the LIKE search maps null through
                    // LikePattern.
                    _cmd.Parameters.Add(PARM_TYPE_NAME, OleDbType.VarChar).Value = name;
                    using OleDbDataReader _dr = _cmd.ExecuteReader();

                    if (_dr.Read())
                    {
                        _roomType = new Model.RoomType();
                        _roomType.Typeid = _dr.GetInt32(0);
                        _roomType.Typename = _dr.GetString(1);
                        _roomType.Typeprice = Convert.ToDouble(_dr.GetInt32(2));
                        _roomType.Isaddbed = _dr.GetString(3);
                        _roomType.Addbedprice = Convert.ToDouble(_dr.GetInt32(4));
                        _roomType.Remark = _dr[5].ToString();

                        _dr.Close();
                    }
                }
                catch (OleDbException oleE)
                {
                    _roomType = null;
                    throw oleE;
                }
                finally
                {
                    _con.Close();
                }
            }

            return _roomType;
        }
        #endregion

        #region 根据TypeName类型来查询具体信息
        //根据TypeName类型来查询具体信息
        IList<Model.RoomType> IRoomType.GetRoomTypeByTypeName(string name)
        {
            // Explicit interface implementation, so this search can be reached only through an
            // IRoomType reference.
            _con = new OleDbConnection(AccessHelper.AccessConnString);
            string sql = "select * from RoomType where TypeName like " + PARM_TYPE_NAME;
            IList<Model.RoomType> list = null;

            if (_con != null)
            {
                try
                {
                    _con.Open();

                    _adapter = new OleDbDataAdapter(sql, _con);

                    _cmd = new OleDbCommand(sql, _con);
                    // LikePattern normalises the name without adding wildcards, so a partial match
                    // needs wildcard characters in the input.
                    _cmd.Parameters.Add(PARM_TYPE_NAME, OleDbType.VarChar).Value = LikePattern(name);

                    using OleDbDataReader _dr = _cmd.ExecuteReader();
                    // No rows gives null rather than an empty list, so callers must check for
                    // null.
                    if (!_dr.HasRows)
                        list = null;
                    else
                    {
                        list = new List<Model.RoomType>();
                        while (_dr.Read())
                        {
                            Model.RoomType _roomType = new Model.RoomType();
                            _roomType.Typeid = _dr.GetInt32(0);
                            _roomType.Typename = _dr.GetString(1);
                            _roomType.Typeprice = Convert.ToDouble(_dr.GetInt32(2));
                            _roomType.Isaddbed = _dr.GetString(3);
                            _roomType.Addbedprice = Convert.ToDouble(_dr.GetInt32(4));
                            _roomType.Remark = _dr[5].ToString();

                            list.Add(_roomType);
                        }
                        _dr.Close();
                    }
                }
                catch (OleDbException oleE)
                {
                    list = null;
                    throw oleE;
                }
                finally
                {
                    _con.Close();
                }
            }

            return list;
        }
        #endregion

        #region 添加客房类型
        public bool InsertRoomTypeValues(Model.RoomType roomtype)
        {
            int rint = 0;

            StringBuilder strSql = new StringBuilder();

            // Gives values(@typeName,@typePrice,@isAddBed,@addBedPrice,@remark); the first five
            // entries of CreateParameters follow the same order.
            strSql.Append(INSERT_INTO_ROOMTYPE).Append(PARM_TYPE_NAME).Append(",@typePrice").Append(",@isAddBed").Append(",@addBedPrice").Append(",@remark)");

            try
            {
                OleDbParameter[] oleParm = CreateParameters();
                oleParm[0].Value = roomtype.Typename;
                oleParm[1].Value = roomtype.Typeprice;
                oleParm[2].Value = roomtype.Isaddbed;
                oleParm[3].Value = roomtype.Addbedprice;
                oleParm[4].Value = roomtype.Remark;
                oleParm[5].Value = roomtype.Typeid;

                rint = AccessHelper.ExecuteNonQuery(AccessHelper.AccessConnString, strSql.ToString(), CommandType.Text, oleParm);
            }
            catch (OleDbException oleE)
            {
                throw oleE;
            }

            // True only when the database reports at least one inserted row.
            if (rint > 0)
                return true;
            else
                return false;
        }
        #endregion

        #region 修改客房类型
        public bool ModifyRoomTypeValues(Model.RoomType roomtype)
        {
            int rint = 0;

            StringBuilder strSql = new StringBuilder();

            // The five set placeholders, then the where placeholder, line up one-to-one with the
            // six entries of CreateParameters, so TypeId must stay last in both.
            strSql.Append("update RoomType set TypeName=").Append(PARM_TYPE_NAME).Append(",TypePrice=@typePrice");
            strSql.Append(",IsAddBed=@isAddBed").Append(",AddBedPrice=@addBedPrice").Append(",Remark=@remark");
            strSql.Append(" where TypeId=@TypeId");

            try
            {
                OleDbParameter[] oleParm = CreateParameters();
                oleParm[0].Value = roomtype.Typename;
                oleParm[1].Value = roomtype.Typeprice;
                oleParm[2].Value = roomtype.Isaddbed;
                oleParm[3].Value = roomtype.Addbedprice;
                oleParm[4].Value = roomtype.Remark;
                // Typeid picks the row to change; when no row has that id, nothing is updated and
                // the method returns false.
                oleParm[5].Value = roomtype.Typeid;

                rint = AccessHelper.ExecuteNonQuery(AccessHelper.AccessConnString, strSql.ToString(), CommandType.Text, oleParm);
            }
            catch (OleDbException oleE)
            {
                throw oleE;
            }

            if (rint > 0)
                return true;
            else
                return false;
        }
        #endregion

        #region 删除客房类型
        public bool DeleteRoomTypeValues(Model.RoomType roomtype)
        {
            int rint = 0;

            // Only roomtype.Typeid is read from the argument; an unknown id affects no rows and
            // gives false.
            string strSql = "delete * from RoomType where TypeId=@TypeId";

            try
            {
                OleDbParameter[] oleParm = new OleDbParameter[1];
                oleParm[0] = new OleDbParameter(PARM_TYPE_ID, OleDbType.Integer);
                oleParm[0].Value = roomtype.Typeid;

                rint = AccessHelper.ExecuteNonQuery(AccessHelper.AccessConnString, strSql, CommandType.Text, oleParm);
            }
            catch (OleDbException oleE)
            {
                throw oleE;
            }

            if (rint > 0)
                return true;
            else
                return false;
        }
        #endregion

        #region 参数描述符
        //把可能带单引号的查询文本转为LIKE模式值
        private static string LikePattern(string value)
        {
            // A null input becomes string.Empty, so the LIKE parameter always has a value.
            if (value == null)
                return string.Empty;
            // A value at least two characters long and wrapped in single quotes is unwrapped, and
            // doubled quotes are collapsed: 'Deluxe' becomes Deluxe and 'A''B' becomes A'B.
            if (value.Length >= 2 && value[0] == '\'' && value[value.Length - 1] == '\'')
                return value.Substring(1, value.Length - 2).Replace("''", "'");
            return value;
        }

        private OleDbParameter[] CreateParameters()
        {

            // Binding order for insert and update: name, price, add-bed flag, add-bed price,
            // remark, then type id, which the update uses in its where clause; both prices are
            // declared as OleDb Integer.
            OleDbParameter[] _oleParms = new OleDbParameter[6];
            _oleParms[0] = new OleDbParameter(PARM_TYPE_NAME, OleDbType.VarChar);
            _oleParms[1] = new OleDbParameter(PARM_TYPE_PRICE, OleDbType.Integer);
            _oleParms[2] = new OleDbParameter(PARM_IS_ADD_BED, OleDbType.VarChar);
            _oleParms[3] = new OleDbParameter(PARM_ADD_BED_PRICE, OleDbType.Integer);
            _oleParms[4] = new OleDbParameter(PARM_REMARK, OleDbType.VarChar);
            _oleParms[5] = new OleDbParameter(PARM_TYPE_ID, OleDbType.Integer);

            return _oleParms;
        }
        #endregion
    }
}
