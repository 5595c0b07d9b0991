/*
 * Tests every data-access operation against both stores through the factory, and then the error
 * paths. UseStore writes the DAL setting into the program's own config file and reloads it, so all
 * tests share process-wide state; this is why parallel runs are disabled. Seed rebuilds the
 * database and inserts two types and three rooms in a fixed order, which fixes the ids the
 * assertions use: Single 1, Double 2, and rooms 210 as 1, 101 as 2 and 102 as 3.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Linq;
using Factory;
using IDAL;
using Model;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// One test a job of shared/DESIGN.md, each on both stores through the factory, then the error paths.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// These fields are set by Seed, so every test that uses them must call Seed first.
        /// </summary>
        private IRoomType roomTypes;
        private IRoom rooms;
        private IHotelUser users;

        // Sets DAL, gets the factory, and builds the store's database fresh from its Hotel.sql.
        private static AbstractFactory UseStore(string dal)
        {
            // The new value is saved to the config file on disk, and RefreshSection drops the
            // cached appSettings so that the next read, inside GetFactory, sees the new value.
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            config.AppSettings.Settings["DAL"].Value = dal;
            config.Save();
            ConfigurationManager.RefreshSection("appSettings");
            return AbstractFactory.GetFactory();
        }

        // A fresh store holding the types Single and Double and the rooms 210, 101 (Single) and 102 (Double).
        private void Seed(string dal)
        {
            AbstractFactory factory = UseStore(dal);
            // Rebuilding the file resets the autonumber counters, so ids start at 1 in every test.
            Example.Program.CreateDatabase(factory);
            roomTypes = factory.CreateRoomTypeOperator();
            rooms = factory.CreateRoomOperator();
            users = factory.CreateHotelUser();
            // Insert order fixes the ids: Single gets 1 and Double gets 2.
            Assert.True(roomTypes.InsertRoomTypeValues(Type("Single", 200)));
            Assert.True(roomTypes.InsertRoomTypeValues(Type("Double", 300)));
            // Rooms get ids in this order: 210 is 1, 101 is 2 and 102 is 3.
            Assert.True(rooms.InsertRoomValues(NewRoom("210", "Single")));
            Assert.True(rooms.InsertRoomValues(NewRoom("101", "Single")));
            Assert.True(rooms.InsertRoomValues(NewRoom("102", "Double")));
        }

        private static RoomType Type(string name, double price)
        {
            // The add-bed price is a quarter of the price, so 200 gives 50 and 300 gives 75, the
            // values the assertions expect.
            return new RoomType { Typename = name, Typeprice = price, Isaddbed = "yes", Addbedprice = price / 4, Remark = name + " room" };
        }

        private static Room NewRoom(string number, string typeName)
        {
            // Only Typename is set on the type, so the named type must already be stored;
            // ErrorPaths shows that an unknown name throws.
            return new Room { Roomnumber = number, Bednumber = 2, Description = "room " + number, State = "free", Guessnumber = 3, TypeId = new RoomType { Typename = typeName } };
        }

        // Adds the type Suite (id 3) with no remark: a database null, as the schema allows.
        private static void AddSuiteWithoutRemark(string dal)
        {
            // Leaving Remark out of the column list stores a database null. Passing null adds no
            // parameters, and the lookups are expected to return the remark as an empty string.
            string sql = "insert into RoomType(TypeName,TypePrice,IsAddBed,AddBedPrice) values('Suite',800,'no',0)";
            if (dal == "Access")
                DBUtility.AccessHelper.ExecuteNonQuery(DBUtility.AccessHelper.AccessConnString, sql, CommandType.Text, null);
            else
                DBUtility.SQLHelper.ExecuteNonQuery(DBUtility.SQLHelper.SQLConnString, sql, CommandType.Text, null);
        }

        /// <summary>
        /// This projects room numbers so that lists can be compared as plain string arrays.
        /// </summary>
        private static string[] Numbers(IEnumerable<Room> list) { return list.Select(r => r.Roomnumber).ToArray(); }

        [Theory]
        [InlineData("Access", typeof(AccessFactory))]
        [InlineData("SQLServer", typeof(SQLServerFactory))]
        public void GetFactoryPicksTheStoreOfTheDalSetting(string dal, Type expected)
        {
            // The factory's runtime type must match the store named by the setting.
            Assert.IsType(expected, UseStore(dal));
        }

        [Theory]
        [InlineData("Access")]
        [InlineData("SQLServer")]
        public void ListsAllRoomTypes(string dal)
        {
            Seed(dal);
            RoomType longRemark = Type("Suite", 800);
            // A 60-character remark is stored; the test below expects Access to return all 60
            // characters and SQL Server to return 40.
            longRemark.Remark = new string('r', 60);
            roomTypes.InsertRoomTypeValues(longRemark);

            IList<RoomType> all = roomTypes.SelectAllDataByRoomType();

            // Types come back in id order: Single 1, Double 2, Suite 3.
            Assert.Equal(new[] { "Single", "Double", "Suite" }, all.Select(t => t.Typename));
            Assert.Equal(new[] { 1, 2, 3 }, all.Select(t => t.Typeid));
            RoomType single = all[0];
            Assert.Equal((200.0, "yes", 50.0, "Single room"), (single.Typeprice, single.Isaddbed, single.Addbedprice, single.Remark));
            Assert.Equal(dal == "Access" ? 60 : 40, all[2].Remark.Length);
        }

        [Theory]
        [InlineData("Access")]
        [InlineData("SQLServer")]
        public void FindsARoomTypeByIdAndByName(string dal)
        {
            Seed(dal);
            // Id 2 is Double, so its price is 300, its add-bed price is 300 / 4 = 75 and its
            // remark is "Double room".
            RoomType byId = roomTypes.SelectRoomTypeByID(2);
            Assert.Equal((2, "Double", 300.0, "yes", 75.0, "Double room"), (byId.Typeid, byId.Typename, byId.Typeprice, byId.Isaddbed, byId.Addbedprice, byId.Remark));
            Assert.Equal(1, roomTypes.SelectRoomTypeByTypeName("Single").Typeid);
            // Missing ids and names give null, and the name lookup is exact, so "Sing" does not
            // find Single.
            Assert.Null(roomTypes.SelectRoomTypeByID(9));
            Assert.Null(roomTypes.SelectRoomTypeByTypeName("Sing"));

            AddSuiteWithoutRemark(dal);
            Assert.Equal(string.Empty, roomTypes.SelectRoomTypeByID(3).Remark);
            Assert.Equal(string.Empty, roomTypes.SelectRoomTypeByTypeName("Suite").Remark);
        }

        [Theory]
        [InlineData("Access")]
        [InlineData("SQLServer")]
        public void SearchesRoomTypesByANamePattern(string dal)
        {
            Seed(dal);
            // The argument is a pattern in which % matches any run of characters, so "%ou%"
            // matches Double only.
            IList<RoomType> found = roomTypes.GetRoomTypeByTypeName("%ou%");
            Assert.Equal("Double", Assert.Single(found).Typename);
            Assert.Equal(300.0, found[0].Typeprice);

            AddSuiteWithoutRemark(dal);
            // With Suite added as id 3, "S%" matches Single and Suite, returned in id order.
            Assert.Equal(new[] { "Single", "Suite" }, roomTypes.GetRoomTypeByTypeName("S%").Select(t => t.Typename));
        }

        [Theory]
        [InlineData("Access")]
        [InlineData("SQLServer")]
        public void AddsModifiesAndDeletesARoomType(string dal)
        {
            Seed(dal);
            Assert.True(roomTypes.InsertRoomTypeValues(Type("Suite", 800)));
            RoomType suite = roomTypes.SelectRoomTypeByTypeName("Suite");
            suite.Typename = "Royal";
            suite.Typeprice = 900;
            suite.Isaddbed = "no";
            suite.Addbedprice = 0;
            suite.Remark = "top floor";
            // Modify finds the row by the Typeid carried from the lookup above, which is 3 here,
            // and overwrites every other field.
            Assert.True(roomTypes.ModifyRoomTypeValues(suite));
            RoomType royal = roomTypes.SelectRoomTypeByID(suite.Typeid);
            Assert.Equal(("Royal", 900.0, "no", 0.0, "top floor"), (royal.Typename, royal.Typeprice, royal.Isaddbed, royal.Addbedprice, royal.Remark));

            Assert.True(roomTypes.DeleteRoomTypeValues(royal));
            Assert.Null(roomTypes.SelectRoomTypeByID(royal.Typeid));
            // After the delete, only the two seeded types remain.
            Assert.Equal(2, roomTypes.SelectAllDataByRoomType().Count);
        }

        [Theory]
        [InlineData("Access")]
        [InlineData("SQLServer")]
        public void ListsRoomsByNumberAndByType(string dal)
        {
            Seed(dal);
            IList<Room> all = rooms.SelectAllDataByRoom();
            // All rooms are listed ordered by number rather than id, so the first is 101, whose id
            // is 2.
            Assert.Equal(new[] { "101", "102", "210" }, Numbers(all));
            Room first = all[0];
            Assert.Equal((2, 2, "room 101", "free", 3), (first.Roomid, first.Bednumber, first.Description, first.State, first.Guessnumber));
            Assert.Equal(new[] { "Single", "Double", "Single" }, all.Select(r => r.TypeId.Typename));

            // By type, rooms come in id order: 210 (id 1) before 101 (id 2); 102 has type 2 and is
            // left out.
            Assert.Equal(new[] { "210", "101" }, Numbers(rooms.GetAllRoomsByTypeId(1)));
            Assert.Equal("Single", rooms.GetAllRoomsByTypeId(1)[1].TypeId.Typename);
        }

        [Theory]
        [InlineData("Access")]
        [InlineData("SQLServer")]
        public void FindsARoomByIdAndItsIdByNumber(string dal)
        {
            Seed(dal);
            Room room = rooms.SelectRoomByID(3);
            // Id 3 is room 102, whose type is Double.
            Assert.Equal((3, "102", 2, "room 102", "free", 3, "Double"), (room.Roomid, room.Roomnumber, room.Bednumber, room.Description, room.State, room.Guessnumber, room.TypeId.Typename));
            Assert.Null(rooms.SelectRoomByID(9));
            // Room 101 was the second room inserted, so its id is 2; an unknown id gives null.
            Assert.Equal(2, rooms.GetRoomIdByRoomNumber("101"));
        }

        /// <summary>
        /// Each store takes the number in its own form: Access a quoted pattern with a wildcard,
        /// SQL Server the bare digits 10. Both must match 101 and 102 but not 210.
        /// </summary>
        [Theory]
        [InlineData("Access", "'10%'")]
        [InlineData("SQLServer", "10")]
        public void SearchesRoomsByNumber(string dal, string number)
        {
            Seed(dal);
            IList<Room> found = rooms.SelectRoomByNumber(number);
            // Numbers are sorted before comparing, so the order of the returned rows is not
            // checked.
            Assert.Equal(new[] { "101", "102" }, Numbers(found).OrderBy(n => n));
            Assert.All(found, r => Assert.Equal("room " + r.Roomnumber, r.Description));
        }

        /// <summary>
        /// The SQL runs as the caller wrote it, so it names each store's own column: Numbers in
        /// Access and Number in SQL Server.
        /// </summary>
        [Theory]
        [InlineData("Access", "select * from Room where Numbers > '101' order by Numbers")]
        [InlineData("SQLServer", "select * from Room where Number > '101' order by Number")]
        public void ListsTheRoomsThatACallersSqlSelects(string dal, string sql)
        {
            Seed(dal);
            IList<Room> found = rooms.GetRoomBySafeSql(sql);
            Assert.Equal(new[] { "102", "210" }, Numbers(found));
            // Each room still gets its type's name: 102 is Double and 210 is Single.
            Assert.Equal(new[] { "Double", "Single" }, found.Select(r => r.TypeId.Typename));
        }

        [Theory]
        [InlineData("Access")]
        [InlineData("SQLServer")]
        public void AddsModifiesAndDeletesARoom(string dal)
        {
            Seed(dal);
            Assert.True(rooms.InsertRoomValues(NewRoom("301", "Double")));
            // The new room 301 gets id 4, which is found here through its number.
            Room room = rooms.SelectRoomByID(rooms.GetRoomIdByRoomNumber("301"));
            Assert.Equal("Double", room.TypeId.Typename);

            room.Roomnumber = "302";
            room.Bednumber = 1;
            room.Description = "quiet";
            room.State = "taken";
            room.Guessnumber = 1;
            room.TypeId = new RoomType { Typename = "Single" };
            // Changing the type by name moves the room from Double to Single.
            Assert.True(rooms.ModifyRoomValues(room));
            Room changed = rooms.SelectRoomByID(room.Roomid);
            Assert.Equal(("302", 1, "quiet", "taken", 1, "Single"), (changed.Roomnumber, changed.Bednumber, changed.Description, changed.State, changed.Guessnumber, changed.TypeId.Typename));

            Assert.True(rooms.DeleteRoomValues(changed));
            Assert.Null(rooms.SelectRoomByID(changed.Roomid));
            // After the delete, the three seeded rooms remain.
            Assert.Equal(3, rooms.SelectAllDataByRoom().Count);
        }

        [Theory]
        [InlineData("Access")]
        [InlineData("SQLServer")]
        public void LooksUpAPasswordForALogin(string dal)
        {
            Seed(dal);
            // Two users are added so that the lookup must pick its row by name.
            users.AddUser(new HotelUser { UserName = "admin", PassWord = "secret" });
            users.AddUser(new HotelUser { UserName = "clerk", PassWord = "desk" });
            Assert.Equal("secret", users.GetUserPasswordByUserName("admin"));
        }

        [Theory]
        [InlineData("Access")]
        [InlineData("SQLServer")]
        public void AddsAndListsUsers(string dal)
        {
            Seed(dal);
            Assert.True(users.AddUser(new HotelUser { UserName = "admin", PassWord = "secret" }));
            Assert.True(users.AddUser(new HotelUser { UserName = "clerk", PassWord = "desk" }));
            IList<HotelUser> all = users.GetAllUsers();
            // Pairs are sorted before comparing, so the row order is not checked.
            Assert.Equal(new[] { "admin:secret", "clerk:desk" }, all.Select(u => u.UserName + ":" + u.PassWord).OrderBy(s => s));
        }

        [Fact]
        public void GetFactoryGivesNullForAnyOtherDalValue()
        {
            // The setting is matched case-sensitively, so "access" selects no store.
            Assert.Null(UseStore("access"));
        }

        [Theory]
        [InlineData("Access", typeof(OleDbException))]
        [InlineData("SQLServer", typeof(SqlException))]
        public void ErrorPaths(string dal, Type storeException)
        {
            Seed(dal);
            // An unknown user gives an empty string rather than null, and a pattern with no match
            // gives null rather than an empty list.
            Assert.Equal(string.Empty, users.GetUserPasswordByUserName("nobody"));
            Assert.Null(roomTypes.GetRoomTypeByTypeName("Royal%"));
            // An unknown number gives id 0.
            Assert.Equal(0, rooms.GetRoomIdByRoomNumber("999"));
            // A room naming an unstored type throws the store's own exception type and adds no
            // row, so the count stays at 3.
            Assert.Throws(storeException, () => rooms.InsertRoomValues(NewRoom("401", "Royal")));
            Assert.Equal(3, rooms.SelectAllDataByRoom().Count);
            // SQL that names a missing table throws the store's exception too.
            Assert.Throws(storeException, () => rooms.GetRoomBySafeSql("select * from NoSuchTable"));
        }
    }
}
