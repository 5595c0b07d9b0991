/*
 * Holds one room type with its id, name, price, a text flag Isaddbed that the example and tests
 * set to "yes" or "no", a second price and a remark.
 */
using System;

namespace Model
{
    /// <summary>
    /// 客房类型实体类
    /// </summary>
    public class RoomType
    {
        public int Typeid { get; set; }
        public string Typename { get; set; }
        public double Typeprice { get; set; }
        public string Isaddbed { get; set; }
        public double Addbedprice { get; set; }
        public string Remark { get; set; }
    }
}
