/*
 * Holds one room; its type is carried as a whole RoomType object, and the example and tests read
 * back only that object's Typename.
 */
using System;

namespace Model
{
    /// <summary>
    /// 客房实体类，TypeId 为该客房的类型
    /// </summary>
    public class Room
    {
        public int Roomid { get; set; }
        public string Roomnumber { get; set; }
        public int Bednumber { get; set; }
        public string Description { get; set; }
        public string State { get; set; }
        public int Guessnumber { get; set; }
        public RoomType TypeId { get; set; }
    }
}
