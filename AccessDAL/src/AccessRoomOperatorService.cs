/*
 * Maps the Room table to Room model objects: it lists all rooms, finds rooms by id, by number or
 * by type, and inserts, updates and deletes them. Read methods open a new OleDbConnection, fill a
 * DataSet or use a data reader, and for each row call the room-type service to turn the TypeID
 * column into a full RoomType, so listing N rooms runs N more queries. Writes go through
 * AccessHelper with parameter arrays from CreateParameters, and the type id is looked up from the
 * room type's name. Every read reassigns the connection, adapter and command fields, so an
 * instance keeps only the last ones it used.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.OleDb;
using DBUtility;
using IDAL;
using Model;

namespace AccessDAL
{
    public class AccessRoomOperatorService : IRoom
    {
        /// <summary>
        /// Replaced at the start of each read method and closed in that method's finally block.
        /// </summary>
        private OleDbConnection _con = null;
        private OleDbDataAdapter _adapter = null;
        private OleDbCommand _cmd = null;

        /// <summary>
        /// Turns each row's TypeID into a RoomType by id, and on writes turns a type name back into
        /// an id.
        /// </summary>
        private AccessRoomTypeOperatorService roomTypeOp = new AccessRoomTypeOperatorService();



        /// <summary>
        /// InsertRoomValues appends the six placeholders and the closing parenthesis after this
        /// prefix.
        /// </summary>
        private const string INSERT_INTO_ROOM = "insert into Room(Numbers,BedNumber,Description,State,GuessNumber,TypeID) values(";

        /// <summary>
        /// OleDb binds parameters by position, so order in each array must follow placeholder order
        /// in the SQL; the names only mirror the placeholders.
        /// </summary>
        private const string PARM_ROOM_ID = "@roomId";

        private const string PARM_ROOM_NUMBER = "@number";

        private const string PARM_BED_NUMBER = "@bedNumber";

        private const string PARM_DESCRIPTION = "@description";

        private const string PARM_STATE = "@state";

        private const string PARM_GUESS_NUMBER = "@guessNumber";

        private const string PARM_TYPE_ID = "@typeID";
        //查询所有房间并依据房间编号排序
        public IList<Room> SelectAllDataByRoom()
        {
            _con = new OleDbConnection(AccessHelper.AccessConnString);
            // The alias leaves column order unchanged, and the loop reads columns by position 0 to
            // 6 in the order listed.
            string _sql = "select RoomId,Numbers,BedNumber,Description as ShortDescription,State,GuessNumber,TypeID from Room order by Numbers";

            IList<Room> rooms = new List<Room>();

            if (_con != null)
            {
                try
                {
                    _con.Open();
                    _adapter = new OleDbDataAdapter(_sql, _con);

                    DataSet ds = new DataSet();
                    _adapter.Fill(ds, "Room");

                    for (int i = 0; i < ds.Tables["Room"].Rows.Count; i++)
                    {
                        Room room = new Room();

                        // Values are read from boxed objects through Convert and ToString, so the
                        // database's numeric column type need not be exactly Int32.
                        room.Roomid = Convert.ToInt32(ds.Tables["Room"].Rows[i][0]);
                        room.Roomnumber = ds.Tables["Room"].Rows[i][1].ToString();
                        room.Bednumber = Convert.ToInt32(ds.Tables["Room"].Rows[i][2]);
                        room.Description = ds.Tables["Room"].Rows[i][3].ToString();
                        room.State = ds.Tables["Room"].Rows[i][4].ToString();
                        room.Guessnumber = Convert.ToInt32(ds.Tables["Room"].Rows[i][5]);
                        // TypeID is parsed from its string form and fetched with a separate query
                        // by id; when no type has that id, TypeId becomes null.
                        room.TypeId = roomTypeOp.SelectRoomTypeByID(int.Parse(ds.Tables["Room"].Rows[i][6].ToString()));

                        rooms.Add(room);
                    }
                }
                catch
                {
                    rooms = null;
                    // The error is rethrown to the caller, and the finally block still closes the
                    // connection.
                    throw;
                }
                finally
                {
                    _con.Close();
                }
            }

            return rooms;
        }
        //按照房间ID查询房间
        public Room SelectRoomByID(int id)
        {
            _con = new OleDbConnection(AccessHelper.AccessConnString);
            // select * makes the typed reads below depend on the table's column order being
            // RoomId, Numbers, BedNumber, Description, State, GuessNumber, TypeID.
            string sql = "select * from Room where RoomId=@roomId";
            Model.Room _room = null;

            if (_con != null)
            {
                try
                {
                    _con.Open();

                    _cmd = _con.CreateCommand();
                    _cmd.CommandText = sql;
                    _cmd.Connection = _con;
                    // The id is bound as an OleDb Integer; when no row matches, the method returns
                    // null.
                    _cmd.Parameters.Add(PARM_ROOM_ID, OleDbType.Integer).Value = id;
                    using OleDbDataReader _dr = _cmd.ExecuteReader();

                    if (_dr.Read())
                    {
                        _room = new Room();
                        _room.Roomid = _dr.GetInt32(0);
                        // Typed getters such as GetString and GetInt32 throw on a null or on a
                        // column of another type, unlike the Convert-based reads in the list
                        // methods.
                        _room.Roomnumber = _dr.GetString(1);
                        _room.Bednumber = _dr.GetInt32(2);
                        _room.Description = _dr.GetString(3);
                        _room.State = _dr.GetString(4);
                        _room.Guessnumber = _dr.GetInt32(5);
                        _room.TypeId = roomTypeOp.SelectRoomTypeByID(_dr.GetInt32(6));

                        _dr.Close();
                    }
                }
                catch (OleDbException oleE)
                {
                    _room = null;
                    throw oleE;
                }
                finally
                {
                    _con.Close();
                }
            }

            return _room;
        }
        //按照房间编号查找房间
        public IList<Room> SelectRoomByNumber(string number)
        {
            _con = new OleDbConnection(AccessHelper.AccessConnString);
            // LikePattern strips an outer pair of single quotes, so quoted and unquoted input
            // produce the same parameter value.
            string pattern = LikePattern(number);
            // The value reaches LIKE as a parameter, and no wildcards are added, so unless the
            // input has its own wildcards this matches only equal numbers.
            string _sql = "select RoomId,Numbers,BedNumber,Description as ShortDescription,State,GuessNumber,TypeID from Room where Numbers like " + PARM_ROOM_NUMBER;

            IList<Room> rooms = new List<Room>();

            if (_con != null)
            {
                try
                {
                    _con.Open();
                    _adapter = new OleDbDataAdapter(_sql, _con);
                    _adapter.SelectCommand.Parameters.Add(PARM_ROOM_NUMBER, OleDbType.VarChar).Value = pattern;

                    DataSet ds = new DataSet();
                    _adapter.Fill(ds, "Room");

                    for (int i = 0; i < ds.Tables["Room"].Rows.Count; i++)
                    {
                        Room room = new Room();

                        room.Roomid = Convert.ToInt32(ds.Tables["Room"].Rows[i][0]);
                        room.Roomnumber = ds.Tables["Room"].Rows[i][1].ToString();
                        room.Bednumber = Convert.ToInt32(ds.Tables["Room"].Rows[i][2]);
                        room.Description = ds.Tables["Room"].Rows[i][3].ToString();
                        room.State = ds.Tables["Room"].Rows[i][4].ToString();
                        room.Guessnumber = Convert.ToInt32(ds.Tables["Room"].Rows[i][5]);
                        room.TypeId = roomTypeOp.SelectRoomTypeByID(int.Parse(ds.Tables["Room"].Rows[i][6].ToString()));


                        rooms.Add(room);
                    }
                }
                catch
                {
                    rooms = null;
                    throw;
                }
                finally
                {
                    _con.Close();
                }
            }

            return rooms;
        }

        //把可能带单引号的查询文本转为LIKE模式值
        private static string LikePattern(string value)
        {
            // A null input becomes string.Empty, so the parameter always has a value.
            if (value == null)
                return string.Empty;
            // Only values at least two characters long that start and end with a quote are
            // unwrapped, and doubled quotes inside are collapsed: 'A''1' becomes A'1, while 101 or
            // a lone quote come back unchanged.
            if (value.Length >= 2 && value[0] == '\'' && value[value.Length - 1] == '\'')
                return value.Substring(1, value.Length - 2).Replace("''", "'");
            return value;
        }

        //依据SQL语句查找房间信息
        public IList<Room> GetRoomBySafeSql(string sql)
        {
            _con = new OleDbConnection(AccessHelper.AccessConnString);

            IList<Room> rooms = new List<Room>();

            if (_con != null)
            {
                try
                {
                    _con.Open();
                    // The caller's SQL runs as given and must return at least seven columns in the
                    // order RoomId, Numbers, BedNumber, Description, State, GuessNumber, TypeID,
                    // because they are read by position.
                    _adapter = new OleDbDataAdapter(sql, _con);

                    DataSet ds = new DataSet();
                    _adapter.Fill(ds, "Room");

                    for (int i = 0; i < ds.Tables["Room"].Rows.Count; i++)
                    {
                        Room room = new Room();

                        room.Roomid = Convert.ToInt32(ds.Tables["Room"].Rows[i][0]);
                        room.Roomnumber = ds.Tables["Room"].Rows[i][1].ToString();
                        room.Bednumber = Convert.ToInt32(ds.Tables["Room"].Rows[i][2]);
                        room.Description = ds.Tables["Room"].Rows[i][3].ToString();
                        room.State = ds.Tables["Room"].Rows[i][4].ToString();
                        room.Guessnumber = Convert.ToInt32(ds.Tables["Room"].Rows[i][5]);
                        room.TypeId = roomTypeOp.SelectRoomTypeByID(int.Parse(ds.Tables["Room"].Rows[i][6].ToString()));


                        rooms.Add(room);
                    }
                }
                catch
                {
                    rooms = null;
                    throw;
                }
                finally
                {
                    _con.Close();
                }
            }

            return rooms;
        }
        //添加客房
        public bool InsertRoomValues(Room room)
        {
            int rint = 0;

            StringBuilder strSql = new StringBuilder();

            // Gives values(@number,@bedNumber,@description,@state,@guessNumber,@typeID), which
            // matches the six entries of CreateParameters in order.
            strSql.Append(INSERT_INTO_ROOM).Append(PARM_ROOM_NUMBER).Append(",@bedNumber").Append(",@description").Append(",@state").Append(",@guessNumber").Append(",@typeID)");

            OleDbParameter[] oleParm;

            try
            {
                oleParm = CreateParameters();
                oleParm[0].Value = room.Roomnumber;
                oleParm[1].Value = room.Bednumber;
                oleParm[2].Value = room.Description;
                oleParm[3].Value = room.State;
                oleParm[4].Value = room.Guessnumber;
                // The type id comes from a lookup on room.TypeId.Typename, not from the Typeid
                // already on the object; when no type has that name, the @typeID slot gets no
                // value.
                RoomType newRoomType = roomTypeOp.SelectRoomTypeByTypeName(room.TypeId.Typename);
                if (newRoomType != null)
                    oleParm[5].Value = newRoomType.Typeid;
                // Only OleDbException is caught; a null room or a null TypeId raises
                // NullReferenceException before the database is reached.
                rint = AccessHelper.ExecuteNonQuery(AccessHelper.AccessConnString, strSql.ToString(), CommandType.Text, oleParm);
            }
            catch (OleDbException oleE)
            {
                throw oleE;
            }

            // True only when the database reports at least one affected row.
            if (rint > 0)
                return true;
            else
                return false;
        }
        //修改客房
        public bool ModifyRoomValues(Room room)
        {
            int rint = 0;

            StringBuilder strSql = new StringBuilder();

            strSql.Append("update Room set Numbers=").Append(PARM_ROOM_NUMBER).Append(",BedNumber=@bedNumber");
            strSql.Append(",Description=@description").Append(",State=@state").Append(",GuessNumber=@guessNumber");
            strSql.Append(",TypeID=@typeID where RoomId=@roomId");

            try
            {
                // Seven slots: the six shared parameters are copied in order, then @roomId goes
                // last because the where clause holds the last placeholder in the update text.
                OleDbParameter[] _oleParsUpd = new OleDbParameter[7];
                int i = 0;
                foreach (OleDbParameter par in CreateParameters())
                {
                    _oleParsUpd[i] = par;
                    i++;
                }
                _oleParsUpd[6] = new OleDbParameter(PARM_ROOM_ID, OleDbType.Integer);

                _oleParsUpd[0].Value = room.Roomnumber;
                _oleParsUpd[1].Value = room.Bednumber;
                _oleParsUpd[2].Value = room.Description;
                _oleParsUpd[3].Value = room.State;
                _oleParsUpd[4].Value = room.Guessnumber;
                // As on insert, the type is resolved by name, so the id written depends on what
                // TypeName matches at save time.
                RoomType newRoomType = roomTypeOp.SelectRoomTypeByTypeName(room.TypeId.Typename);
                if (newRoomType != null)
                    _oleParsUpd[5].Value = newRoomType.Typeid;
                _oleParsUpd[6].Value = room.Roomid;

                rint = AccessHelper.ExecuteNonQuery(AccessHelper.AccessConnString, strSql.ToString(), CommandType.Text, _oleParsUpd);
            }
            catch (OleDbException oleE)
            {
                throw oleE;
            }

            // Returns false when no row has the given RoomId.
            if (rint > 0)
                return true;
            else
                return false;
        }
        //删除客房
        public bool DeleteRoomValues(Room room)
        {
            int rint = 0;

            // Only room.Roomid is used; the other fields of the argument are ignored.
            string strSql = "delete from Room where RoomId = @RoomID";

            try
            {
                OleDbParameter[] oleParm = new OleDbParameter[1];
                oleParm[0] = new OleDbParameter("@RoomID", OleDbType.Integer);
                oleParm[0].Value = room.Roomid;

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

        //参数描述符
        private OleDbParameter[] CreateParameters()
        {

            // Insert and update both bind in this order: number, beds, description, state,
            // GuessNumber, type id.
            OleDbParameter[] _oleParms = new OleDbParameter[6];

            _oleParms[0] = new OleDbParameter(PARM_ROOM_NUMBER, OleDbType.VarChar);
            _oleParms[1] = new OleDbParameter(PARM_BED_NUMBER, OleDbType.Integer);
            _oleParms[2] = new OleDbParameter(PARM_DESCRIPTION, OleDbType.VarChar);
            _oleParms[3] = new OleDbParameter(PARM_STATE, OleDbType.VarChar);
            _oleParms[4] = new OleDbParameter(PARM_GUESS_NUMBER, OleDbType.Integer);
            _oleParms[5] = new OleDbParameter(PARM_TYPE_ID, OleDbType.Integer);

            return _oleParms;
        }
        //按照房间编号查询房间ID
        public int GetRoomIdByRoomNumber(string number)
        {
            _con = new OleDbConnection(AccessHelper.AccessConnString);
            // Exact match on Numbers; if several rooms share a number, only the RoomId from the
            // first returned row is used.
            string _sql = "select RoomId from Room where Numbers=" + PARM_ROOM_NUMBER;
            int id = 0;
            if (_con != null)
            {
                try
                {
                    _con.Open();

                    _cmd = _con.CreateCommand();
                    _cmd.CommandText = _sql;
                    _cmd.Connection = _con;
                    _cmd.Parameters.Add(PARM_ROOM_NUMBER, OleDbType.VarChar).Value = number ?? string.Empty;
                    // ExecuteScalar gives null when no row matches, so an unknown number returns
                    // 0.
                    object result = _cmd.ExecuteScalar();
                    if (result != null)
                        id = int.Parse(result.ToString());

                }
                catch (OleDbException oleE)
                {
                    throw oleE;
                }
                finally
                {
                    _con.Close();
                }
            }
            return id;
        }

        //按照客房类型ID查询该类型所有类型的客房
        public IList<Room> GetAllRoomsByTypeId(int roomTypeId)
        {
            _con = new OleDbConnection(AccessHelper.AccessConnString);
            // roomTypeId is an int, so concatenating it puts only digits and an optional minus
            // sign into the SQL.
            string _sql = "select RoomId,Numbers,BedNumber,Description,State,GuessNumber,TypeID" +
                          " from Room" +
                          " where TypeID=" + roomTypeId;

            IList<Room> rooms = new List<Room>();

            if (_con != null)
            {
                try
                {
                    _con.Open();
                    _adapter = new OleDbDataAdapter(_sql, _con);

                    DataSet ds = new DataSet();
                    _adapter.Fill(ds, "Room");

                    for (int i = 0; i < ds.Tables["Room"].Rows.Count; i++)
                    {
                        Room room = new Room();

                        room.Roomid = Convert.ToInt32(ds.Tables["Room"].Rows[i][0]);
                        room.Roomnumber = ds.Tables["Room"].Rows[i][1].ToString();
                        room.Bednumber = Convert.ToInt32(ds.Tables["Room"].Rows[i][2]);
                        room.Description = ds.Tables["Room"].Rows[i][3].ToString();
                        room.State = ds.Tables["Room"].Rows[i][4].ToString();
                        room.Guessnumber = Convert.ToInt32(ds.Tables["Room"].Rows[i][5]);
                        // Each room again runs its own room-type query by id.
                        room.TypeId = roomTypeOp.SelectRoomTypeByID(int.Parse(ds.Tables["Room"].Rows[i][6].ToString()));


                        rooms.Add(room);
                    }
                }
                catch
                {
                    rooms = null;
                    throw;
                }
                finally
                {
                    _con.Close();
                }
            }

            return rooms;
        } 

    }
}
