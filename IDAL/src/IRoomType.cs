/*
 * Declares the RoomType table operations: list all, find one by id or exact name, search by a name
 * pattern, and insert, modify and delete that return success flags.
 */
using System;
using System.Collections.Generic;

namespace IDAL
{
    /// <summary>
    /// 操作RoomType表的接口
    /// </summary>
    public interface IRoomType
    {
        IList<Model.RoomType> SelectAllDataByRoomType();
        Model.RoomType SelectRoomTypeByID(int id);
        Model.RoomType SelectRoomTypeByTypeName(string name);
        IList<Model.RoomType> GetRoomTypeByTypeName(string name);
        bool InsertRoomTypeValues(Model.RoomType roomtype);
        bool ModifyRoomTypeValues(Model.RoomType roomtype);
        bool DeleteRoomTypeValues(Model.RoomType roomtype);
    }
}
