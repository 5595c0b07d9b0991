/*
 * Picks a store through the factory, rebuilds that store's database from a script, then writes one
 * room type, two rooms and a user through the interfaces and prints them back. CreateDatabase has
 * to run before the interfaces are used, because it deletes the database file and recreates the
 * schema. The tests also call it to get a fresh store. The type is stored before the rooms that
 * refer to it, since the tests show that a room whose type is not stored is rejected.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using DBUtility;
using Factory;
using IDAL;
using Model;

namespace Example
{
    /// <summary>
    /// The library's start: builds a fresh database for the store that the DAL setting names, stores a
    /// room type, two rooms and a user through the factory's interfaces, and prints them back.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            AbstractFactory factory = AbstractFactory.GetFactory();
            // GetFactory gives null for any DAL value other than the two names; the tests check
            // this with the lower-case "access".
            if (factory == null)
            {
                Console.WriteLine("The DAL setting must be Access or SQLServer.");
                return;
            }
            CreateDatabase(factory);

            IRoomType roomTypes = factory.CreateRoomTypeOperator();
            IRoom rooms = factory.CreateRoomOperator();
            IHotelUser users = factory.CreateHotelUser();

            RoomType single = new RoomType { Typename = "Single", Typeprice = 200, Isaddbed = "yes", Addbedprice = 50, Remark = "one bed" };
            roomTypes.InsertRoomTypeValues(single);
            // The rooms refer to the type stored just above, so that insert must come first.
            rooms.InsertRoomValues(new Room { Roomnumber = "101", Bednumber = 1, Description = "by the lift", State = "free", Guessnumber = 1, TypeId = single });
            rooms.InsertRoomValues(new Room { Roomnumber = "102", Bednumber = 1, Description = "sea view", State = "free", Guessnumber = 2, TypeId = single });
            users.AddUser(new HotelUser { UserName = "admin", PassWord = "secret" });

            foreach (RoomType type in roomTypes.SelectAllDataByRoomType())
                Console.WriteLine("Room type {0}: {1}, price {2}, add bed {3} at {4}, {5}", type.Typeid, type.Typename, type.Typeprice, type.Isaddbed, type.Addbedprice, type.Remark);
            foreach (Room room in rooms.SelectAllDataByRoom())
                Console.WriteLine("Room {0}: {1} beds, {2}, {3}, {4} guests, type {5}", room.Roomnumber, room.Bednumber, room.Description, room.State, room.Guessnumber, room.TypeId.Typename);
            foreach (HotelUser user in users.GetAllUsers())
                Console.WriteLine("User {0}", user.UserName);
            // The password comes back as stored, so this prints "secret".
            Console.WriteLine("Password of admin: {0}", users.GetUserPasswordByUserName("admin"));
        }

        /// <summary>
        /// Removes the store's database file and builds it again from the store's Hotel.sql.
        /// </summary>
        public static void CreateDatabase(AbstractFactory factory)
        {
            // Any factory that is not an AccessFactory is treated as SQL Server.
            bool access = factory is AccessFactory;
            string connString = access ? AccessHelper.AccessConnString : SQLHelper.SQLConnString;
            // The builder parses the keys so that the database file can be read by key name, which
            // differs per store: Data Source for Access and AttachDbFilename for SQL Server. A
            // connection string without that key throws at the indexer, and File.Delete does
            // nothing when the file does not exist, so a first run still works.
            DbConnectionStringBuilder keys = new DbConnectionStringBuilder { ConnectionString = connString };
            File.Delete((string)keys[access ? "Data Source" : "AttachDbFilename"]);

            // The script is read from a folder named after the store, next to the program's
            // binaries, and runs as a single command text.
            string script = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, access ? "AccessDAL" : "SQLServerDAL", "Hotel.sql"));
            if (access)
                AccessHelper.ExecuteNonQuery(connString, script, CommandType.Text);
            else
                SQLHelper.ExecuteNonQuery(connString, script, CommandType.Text);
        }
    }
}
