/*
 * Chooses a data-access backend from the "DAL" app setting and supplies operator objects for
 * rooms, room types and hotel users. Callers get a factory from GetFactory, then call its Create
 * methods, so every operator from one factory uses the same backend.
 */
using System.Configuration;

namespace Factory
{
    public abstract class AbstractFactory
    {
        public static AbstractFactory GetFactory()
        {
            string dbtype = ConfigurationManager.AppSettings["DAL"];
            // The match is exact and case-sensitive. A missing key or any other value, such as
            // "access", returns null, so callers must check before creating operators.
            switch (dbtype)
            {
                case "Access":
                    return new AccessFactory();
                case "SQLServer":
                    return new SQLServerFactory();
                default:
                    return null;
            }
        }
        public abstract IDAL.IRoom CreateRoomOperator();
        public abstract IDAL.IRoomType CreateRoomTypeOperator();
        public abstract IDAL.IHotelUser CreateHotelUser();
    }
    public class SQLServerFactory : AbstractFactory
    {
        /// <summary>
        /// Each Create call builds a new service object, with no caching between calls.
        /// </summary>
        public override IDAL.IRoomType CreateRoomTypeOperator()
        {
            return new SQLServerDAL.RoomTypeOperatorService();
        }
        public override IDAL.IRoom CreateRoomOperator()
        {
            return new SQLServerDAL.RoomOperatorService();
        }
        public override IDAL.IHotelUser CreateHotelUser()
        {
            return new SQLServerDAL.HotelUserService();
        }
    }
    public class AccessFactory : AbstractFactory
    {
        public override IDAL.IRoomType CreateRoomTypeOperator()
        {
            return new AccessDAL.AccessRoomTypeOperatorService();
        }
        public override IDAL.IRoom CreateRoomOperator()
        {
            return new AccessDAL.AccessRoomOperatorService();
        }
        public override IDAL.IHotelUser CreateHotelUser()
        {
            return new AccessDAL.AccessHotelUserService();
        }
    }            
}
