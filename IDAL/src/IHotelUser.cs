/*
 * Declares the store for login users: look up a password by user name, add a user, and list all
 * users.
 */
using System;
using System.Collections.Generic;
using Model;

namespace IDAL
{
    /// <summary>
    /// 酒店管理系统登陆用户的接口
    /// </summary>
    public interface IHotelUser
    {
        string GetUserPasswordByUserName(string userName);
        bool AddUser(HotelUser user);
        IList<HotelUser> GetAllUsers();
    }
}
