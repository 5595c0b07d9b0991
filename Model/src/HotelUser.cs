/*
 * Holds one login user's name and password as plain strings.
 */
using System;

namespace Model
{
    /// <summary>
    /// 酒店管理系统登陆用户实体类
    /// </summary>
    public class HotelUser
    {
        public string UserName { get; set; }
        public string PassWord { get; set; }
    }
}
