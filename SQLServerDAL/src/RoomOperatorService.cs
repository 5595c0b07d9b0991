/*
 * Maps rows of the Room table to Room objects and writes Room objects back. The read methods open
 * their own SqlConnection per call, run a SELECT, and copy columns by position into a Room. For
 * each row they make one further query through a RoomTypeOperatorService to fill TypeId with a
 * full RoomType. The write methods instead go through SQLHelper.ExecuteNonQuery. Before writing,
 * they turn the room's type name back into a numeric type id with SelectRoomTypeByTypeName.
 * CreateParameters supplies the six shared parameters in a fixed order that both insert and update
 * assign by index.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using Model;
using DBUtility;
using IDAL;


namespace SQLServerDAL
{
    /// <summary>
    /// 操作房间的类
    /// </summary>
    public class RoomOperatorService:IRoom
    {

        // sql操作

        private const string INSERT_INTO_ROOM = "insert into Room(Number,BedNumber,Description,State,GuessNumber,TypeID) values(";

        private const string PARM_ROOM_ID = "@roomId";  //房间ID
        private const string PARM_ROOM_NUMBER = "@number"; //房间编号
        private const string PARM_BED_NUMBER = "@bedNumber"; //床位数量
        private const string PARM_DESCRIPTION = "@description"; //描述信息
        private const string PARM_STATE = "@state"; //房间状态
        private const string PARM_GUESS_NUMBER = "@guessNumber"; //可入住人数
        private const string PARM_TYPE_ID = "@typeID";  //房间类型ID

        /// <summary>
        /// These fields are reassigned at the start of each method that uses them, so between calls
        /// they only hold the last call's closed connection, adapter or command.
        /// </summary>
        private SqlConnection _con = null;
        private SqlDataAdapter _adapter = null;
        private SqlCommand _cmd = null;

        /// <summary>
        /// A single RoomTypeOperatorService serves every type lookup. It opens its own connection
        /// for each lookup, apart from _con, which is why a lookup can run while this class still
        /// has a reader open on _con.
        /// </summary>
        private RoomTypeOperatorService roomTypeOp = new RoomTypeOperatorService(); 

        /// <summary>
        /// 获取所有房间的信息。描述信息只显示前40个字符
        /// </summary>
        /// <returns></returns>
        public IList<Room> SelectAllDataByRoom()
        {
            _con = new SqlConnection(SQLHelper.SQLConnString);

            // List queries return only the first 40 characters of Description via
            // SubString(Description,1,40), so a 100-character description comes back as its first
            // 40. Rows are ordered by Number as a string.
            string sql = "select RoomId,Number,BedNumber,SubString(Description,1,40) as ShortDescription,State,GuessNumber,TypeID from Room order by Number";

            IList<Room> list = new List<Room>();

            if (_con != null)
            {
                try
                {
                    _con.Open();
                    _adapter = new SqlDataAdapter(sql, _con);
                    DataSet ds = new DataSet();
                    _adapter.Fill(ds, "Room");
                    
                    // Columns are read by position in the select-list order (0 RoomId, 1 Number, 2
                    // BedNumber, 3 short description, 4 State, 5 GuessNumber, 6 TypeID). Each
                    // iteration also runs one RoomType query, so ten rooms cost eleven queries in
                    // all.
                    for (int i = 0; i < ds.Tables["Room"].Rows.Count; i++)
                    {

                        Room room = new Room();
                        room.Roomid = Convert.ToInt32(ds.Tables["Room"].Rows[i][0]);
                        room.Roomnumber = ds.Tables["Room"].Rows[i][1].ToString();
                        room.Bednumber = Convert.ToInt32(ds.Tables["Room"].Rows[i][2]);
                       
                        room.Description = ds.Tables["Room"].Rows[i][3].ToString();
                        
                        room.State = ds.Tables["Room"].Rows[i][4].ToString();
                        room.Guessnumber = Convert.ToInt32(ds.Tables["Room"].Rows[i][5]);

                        // 根据roomtypeid去查询此类型的信息。                            
                        room.TypeId  = roomTypeOp.SelectRoomTypeByID(int.Parse(ds.Tables["Room"].Rows[i][6].ToString()));

                        list.Add(room);
                    }
                }
                catch
                {
                    list = null;
                    throw;
                }
                finally
                {
                    // Runs whether the fill, a type lookup or a conversion failed. The connection
                    // is therefore closed before any exception leaves the method.
                    _con.Close();
                }
            }

            return list;
        }
        /// <summary>
        /// 查询某号的房间值
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Room SelectRoomByID(int id)
        {
            _con = new SqlConnection(SQLHelper.SQLConnString);
            // select * returns the full Description, unlike the list queries. The positional reads
            // below rely on the table's column order matching RoomId, Number, BedNumber,
            // Description, State, GuessNumber, TypeID.
            string sql = "select * from Room where RoomId="+PARM_ROOM_ID;
            Room room = null;

            if (_con != null)
            {
                try
                {
                    _con.Open();
                    _cmd = _con.CreateCommand();
                    _cmd.CommandText = sql;
                    _cmd.Connection = _con;
                    _cmd.Parameters.Add(PARM_ROOM_ID, SqlDbType.Int).Value = id;


                    using SqlDataReader reader = _cmd.ExecuteReader();

                    // Only the first matching row is used; with no match, room stays null and null
                    // is returned.
                    if (reader.Read())
                    {
                        room = new Room();

                        room.Roomid = reader.GetInt32(0);
                        room.Roomnumber = reader.GetString(1);
                        room.Bednumber = reader.GetInt32(2);
                        room.Description = reader.GetString(3);
                        room.State = reader.GetString(4);
                        room.Guessnumber = reader.GetInt32(5);

                        // 根据roomtypeid去查询此类型的信息。                            
                        room.TypeId = roomTypeOp.SelectRoomTypeByID(reader.GetInt32(6));

                        // The reader is closed here only when a row was read. Otherwise the using
                        // declaration disposes it when the try block ends. The type lookup above
                        // runs while this reader is still open.
                        reader.Close();
                    }
              
                }
                catch (SqlException e)
                {
                    // Only SqlException is caught here. Other exceptions, such as a cast failure
                    // in a Get call, pass straight through, and finally still closes the
                    // connection.
                    room = null;
                    throw e;
                }
                finally
                {
                    _con.Close();
                }
            }

            return room;
        }  

        /// <summary>
        /// 根据房间的编号号检索出改房间的ID号。
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public int GetRoomIdByRoomNumber(string number)
        {
            _con = new SqlConnection(SQLHelper.SQLConnString);
            string sql = "select RoomId from Room where Number="+PARM_ROOM_NUMBER;
            // Stays 0 when no room has the given number, so 0 is the "not found" result for
            // callers. For example, number "101" on a row with RoomId 5 returns 5.
            int roomId = 0;

            if (_con != null)
            {
                try
                {
                    _con.Open();
                    _cmd = _con.CreateCommand();
                    _cmd.CommandText = sql;
                    _cmd.Connection = _con;
                    // A null number is sent as DBNull.Value. Under SQL Server's default ANSI_NULLS
                    // setting, "Number = NULL" matches no row, so the result is 0.
                    _cmd.Parameters.Add(PARM_ROOM_NUMBER, SqlDbType.VarChar).Value = (object)number ?? DBNull.Value;
                    object roomid = _cmd.ExecuteScalar();

                    // ExecuteScalar returns null when the query yields no rows, leaving roomId at
                    // 0. Otherwise the first column of the first row is parsed through its string
                    // form.
                    if (roomid != null)
                        roomId = int.Parse(roomid.ToString());

                }
                catch (SqlException e)
                {
                    
                    throw e; //抛出异常
                }
                finally
                {
                    _con.Close();
                }
            }

            return roomId;
        }        
        /// <summary>
        /// 获取typeId的房间集合
        /// </summary>
        /// <param name="roomTypeId"></param>
        /// <returns></returns>
        public IList<Room> GetAllRoomsByTypeId(int roomTypeId)
        {
            _con = new SqlConnection(SQLHelper.SQLConnString);
            // roomTypeId is an int, so its decimal text, with a sign when negative, is placed
            // straight into the query. For example, 3 gives "where TypeID=3".
            string sql = "select RoomId,Number,BedNumber,SubString(Description,1,40) as ShortDescription,State,GuessNumber,TypeID from Room where TypeID="+roomTypeId;

            IList<Room> list = new List<Room>();

            if (_con != null)
            {
                try
                {
                    _con.Open();
                    _adapter = new SqlDataAdapter(sql, _con);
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

                        
                        // 根据roomtypeid去查询此类型的信息。                            
                        room.TypeId = roomTypeOp.SelectRoomTypeByID(int.Parse(ds.Tables["Room"].Rows[i][6].ToString()));

                        list.Add(room);
                    }
                }
                catch
                {
                    list = null;
                    throw;
                }
                finally
                {
                    _con.Close();
                }
            }

            return list;
        }

        /// <summary>
        /// 查询出类似的房间 形如 number 用于模糊查询
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public IList<Room> SelectRoomByNumber(string number)
        {
            _con = new SqlConnection(SQLHelper.SQLConnString);
            // The parameter is followed by '%' in SQL, making this a prefix match. "10" matches
            // "10", "101" and "102". Any % or _ inside number also acts as a LIKE wildcard.
            string sql = "select RoomId,Number,BedNumber,SubString(Description,1,40) as ShortDescription,State,GuessNumber,TypeID from Room where Number like "+PARM_ROOM_NUMBER+" + '%'";

            IList<Room> list = new List<Room>();

            if (_con != null)
            {
                try
                {
                    _con.Open();
                    _adapter = new SqlDataAdapter(sql, _con);
                    // A null number becomes an empty string, so the pattern is just '%' and every
                    // room with a non-null Number is returned.
                    _adapter.SelectCommand.Parameters.Add(PARM_ROOM_NUMBER, SqlDbType.VarChar).Value = number ?? string.Empty;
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
                        
                        

                        // 根据roomtypeid去查询此类型的信息。                            
                        room.TypeId = roomTypeOp.SelectRoomTypeByID(int.Parse(ds.Tables["Room"].Rows[i][6].ToString()));

                        list.Add(room);
                    }
                }
                catch
                {
                    list = null;
                    throw;
                }
                finally
                {
                    _con.Close();
                }
            }

            return list;
        }

        /// <summary>
        /// 根据安全的sql 查询出所需的room信息
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public IList<Room> GetRoomBySafeSql(string sql)
        {
            // Runs the caller's SQL text unchanged. The mapping below needs at least seven columns
            // in the same order as the other list queries, with columns 0, 2, 5 and 6 convertible
            // to integers. The description column is used as returned, so callers decide whether
            // it is shortened.
            _con = new SqlConnection(SQLHelper.SQLConnString);
            IList<Room> list = new List<Room>();

            if (_con != null)
            {
                try
                {
                    _con.Open();
                    _adapter = new SqlDataAdapter(sql, _con);
                    DataSet ds = new DataSet();
                    // The filled table is named "Room" whatever the query selects, and the loop
                    // reads that name.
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
                        
                        

                        // 根据roomtypeid去查询此类型的信息。                            
                        room.TypeId = roomTypeOp.SelectRoomTypeByID(int.Parse(ds.Tables["Room"].Rows[i][6].ToString()));

                        list.Add(room);
                    }
                }
                catch
                {
                    list = null;
                    throw;
                }
                finally
                {
                    _con.Close();
                }
            }

            return list;
        }


        /// <summary>
        /// 插入房间
        /// </summary>
        /// <param name="room">房间类实体类</param>
        /// <returns></returns>
        public bool InsertRoomValues(Room room)
        {
            int result = 0;

            
            StringBuilder strSql = new StringBuilder();
            // Produces "insert into Room(Number,BedNumber,Description,State,GuessNumber,TypeID)
            // values(@number,@bedNumber,@description,@state,@guessNumber,@typeID)". The
            // placeholder order matches the column list in INSERT_INTO_ROOM.
            strSql.Append(INSERT_INTO_ROOM).Append(PARM_ROOM_NUMBER).Append(",")
                .Append(PARM_BED_NUMBER).Append(",").Append(PARM_DESCRIPTION).Append(",")
                .Append(PARM_STATE).Append(",").Append(PARM_GUESS_NUMBER).Append(",")
                .Append(PARM_TYPE_ID).Append(")");
            

            try
            {
                //建立关联的参数。
                SqlParameter[] parameters = CreateParameters();

                // Indexes 0 to 4 follow the order fixed in CreateParameters. Swapping either side
                // would put values into the wrong columns without any compile error.
                parameters[0].Value = room.Roomnumber;
                parameters[1].Value = room.Bednumber;
                parameters[2].Value = room.Description;
                parameters[3].Value = room.State;
                parameters[4].Value = room.Guessnumber;

                // 进行相关转换. 根据传进来的名称去查找typeid的值
                RoomType roomtype = roomTypeOp.SelectRoomTypeByTypeName(room.TypeId.Typename);
                // room.TypeId must be non-null, and its Typename is looked up by exact name. When
                // no type has that name, parameters[5] is left with no value assigned.
                if (roomtype != null)
                {                    
                    parameters[5].Value = roomtype.Typeid;
                }

                result = SQLHelper.ExecuteNonQuery(SQLHelper.SQLConnString, strSql.ToString(), CommandType.Text, parameters);

            }
            catch (SqlException e)
            {
                throw e;
            }

            // Success means at least one row was inserted, as counted by ExecuteNonQuery.
            if (result > 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// 修改房间的信息值
        /// </summary>
        /// <param name="room">房间</param>
        /// <returns></returns>
        public bool ModifyRoomValues(Room room)
        {
            int result = 0;

            StringBuilder strSql = new StringBuilder();
            // The SET list reuses the six CreateParameters placeholders. The WHERE clause uses the
            // separate literal "@RoomID", which must match the name given to parameters[6] below.
            strSql.Append("update Room set Number=").Append(PARM_ROOM_NUMBER).Append(",BedNumber=").Append(PARM_BED_NUMBER);
            strSql.Append(",Description=").Append(PARM_DESCRIPTION).Append(",State=").Append(PARM_STATE).Append(",GuessNumber=").Append(PARM_GUESS_NUMBER);
            strSql.Append(",TypeID=").Append(PARM_TYPE_ID).Append(" where RoomId=@RoomID");

            try
            {
                // Seven slots hold the six shared parameters at indexes 0 to 5, in
                // CreateParameters order, plus the row key at index 6.
                SqlParameter[] parameters = new SqlParameter[7];

                int count = 0;
                foreach (SqlParameter param in CreateParameters()) //创建sqlparameter, 用一个循环来赋值
                {
                    parameters[count] = param;
                    count++;
                }
                parameters[6] = new SqlParameter("@RoomID", SqlDbType.Int);                

                parameters[0].Value = room.Roomnumber;
                parameters[1].Value = room.Bednumber;
                parameters[2].Value = room.Description;
                parameters[3].Value = room.State;
                parameters[4].Value = room.Guessnumber;

                // 进行相关转换. 根据传进来的名称去查找typeid的值
                RoomType roomtype = roomTypeOp.SelectRoomTypeByTypeName(room.TypeId.Typename);
                if (roomtype != null)                
                    parameters[5].Value = roomtype.Typeid;
                
                // Roomid selects the row to update; all other columns of that row are overwritten
                // from room.
                parameters[6].Value = room.Roomid;

                result = SQLHelper.ExecuteNonQuery(SQLHelper.SQLConnString, strSql.ToString(), CommandType.Text, parameters);

            }
            catch(SqlException e)
            {
                throw e;
            }

            // Returns false when no row has room.Roomid, because then zero rows are updated.
            if (result > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 删除房间 需要保证此房间是存在的 ，即在编辑界面可以删除
        /// </summary>
        /// <param name="room">房间</param>
        /// <returns></returns>
        public bool DeleteRoomValues(Room room)
        {
            int result = 0;

            // Only room.Roomid is used; the other properties of room are ignored.
            string strSql = "delete from Room where RoomId =" + PARM_ROOM_ID;

            try
            {
                SqlParameter[] spa = new SqlParameter[1];
                spa[0] = new SqlParameter(PARM_ROOM_ID, SqlDbType.Int);
                spa[0].Value = room.Roomid;

                result = SQLHelper.ExecuteNonQuery(SQLHelper.SQLConnString, strSql, CommandType.Text, spa);
            }
            catch(SqlException e)
            {
                throw e;
            }

            // False when no row had that RoomId, so deleting a room twice returns true and then
            // false.
            if (result > 0)
                return true;
            else
                return false;
        }

        
        /// <summary>
        /// 创建SqlParameter.
        /// </summary>
        /// <returns></returns>
        private SqlParameter[] CreateParameters()
        {
            // Builds a new array on each call, so callers never share parameter objects. Index
            // order is number, bed count, description, state, guest count, type id. Insert and
            // update assign values by these indexes.
            SqlParameter[] parameters = new SqlParameter[6];
            parameters[0] = new SqlParameter(PARM_ROOM_NUMBER, SqlDbType.VarChar);
            parameters[1] = new SqlParameter(PARM_BED_NUMBER, SqlDbType.Int);
            parameters[2] = new SqlParameter(PARM_DESCRIPTION, SqlDbType.VarChar);
            parameters[3] = new SqlParameter(PARM_STATE, SqlDbType.VarChar);
            parameters[4] = new SqlParameter(PARM_GUESS_NUMBER, SqlDbType.Int);
            parameters[5] = new SqlParameter(PARM_TYPE_ID, SqlDbType.Int);
            return parameters;
        }
    }
}
