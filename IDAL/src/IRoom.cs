/*
 * Declares the Room table operations that the factory's room operator provides: listing, lookup by
 * id, number, type or caller SQL, and insert, modify and delete that report success as a bool.
 */
using System;
using System.Collections.Generic;
using Model;

namespace IDAL
{
    /// <summary>
    /// 操作Room表的接口
    /// </summary>
    public interface IRoom
    {
        IList<Room> SelectAllDataByRoom();
        Room SelectRoomByID(int id);
        IList<Room> SelectRoomByNumber(string number);
        IList<Room> GetRoomBySafeSql(string sql);
        bool InsertRoomValues(Room room);
        bool ModifyRoomValues(Room room);
        bool DeleteRoomValues(Room room);
        int GetRoomIdByRoomNumber(string number);
        IList<Room> GetAllRoomsByTypeId(int roomTypeId);
    }
}
