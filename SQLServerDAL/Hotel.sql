create table RoomType (TypeId int identity(1,1) primary key, TypeName varchar(50), TypePrice int, IsAddBed varchar(10), AddBedPrice int, Remark varchar(200));
create table Room (RoomId int identity(1,1) primary key, Number varchar(20), BedNumber int, Description varchar(200), State varchar(20), GuessNumber int, TypeID int);
create table HotelUser (UserName nvarchar(50) primary key, Password nvarchar(50));
go
create procedure proc_delete @TypeId int as
delete from RoomType where TypeId = @TypeId;
