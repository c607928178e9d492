-- The sunlight shop's database, for Microsoft SQL Server (the stand-in in stubs/sqlserver runs it too).

create table t_category (
    categoryid int identity(1,1) primary key,
    categoryname nvarchar(100) not null,
    description nvarchar(max),
    icon nvarchar(255),
    sequence int not null default 0,
    parentid int null
)
go

create table t_product (
    productid int identity(1,1) primary key,
    productname nvarchar(255) not null,
    description nvarchar(max),
    admincomment nvarchar(max),
    iconbig nvarchar(255),
    iconsmall nvarchar(255),
    price float not null default 0,
    hotness int not null default 0,
    onspecial int not null default 0,
    categoryid int not null,
    specs1 nvarchar(255),
    specs2 nvarchar(255),
    desc1 nvarchar(255),
    desc2 nvarchar(255),
    specialprice float not null default 0
)
go

create table t_message (
    messageid int identity(1,1) primary key,
    contactname nvarchar(100),
    email nvarchar(100),
    phone nvarchar(50),
    messagecontent nvarchar(max),
    dateposted datetime not null default getdate()
)
go

create table t_stat (
    dateperiod datetime not null,
    viewcount int not null default 0
)
go

-- 0 when the category may be moved under @targetpid; the tree has two levels, so a category
-- can't be its own parent (1), and one that has sub-categories can't go under a parent (2).
create procedure iscatmovable @categoryid int, @targetpid int
as
select case
    when @categoryid = @targetpid then 1
    when exists (select 1 from t_category where parentid = @categoryid) then 2
    else 0
end
go
