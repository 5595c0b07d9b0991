create table RoomType (TypeId counter primary key, TypeName text(50), TypePrice integer, IsAddBed text(10), AddBedPrice integer, Remark text(255));
create table Room (RoomId counter primary key, Numbers text(20), BedNumber integer, Description text(255), State text(20), GuessNumber integer, TypeID integer);
create table HotelUser (AccountID text(50) primary key, Paw text(50));
