-- Ralnelia CMS database schema (T-SQL, SQL Server).
-- Columns that an INSERT of the program may leave out have a default ('' or 0).
-- Seeded administrator: admin@example.com / admin888 (AdminPass is the upper-case hex MD5 of the UTF-8 password).

CREATE TABLE [Ralnelia_Admin] (
    [AdminID] int IDENTITY(1,1) PRIMARY KEY,
    [AdminName] nvarchar(100) NOT NULL DEFAULT (''),
    [AdminPass] nvarchar(50) NOT NULL DEFAULT (''),
    [LoginIP] nvarchar(50) NOT NULL DEFAULT (''),
    [LoginTime] datetime NULL,
    [IsSystem] int NOT NULL DEFAULT (0)
)
GO

CREATE TABLE [Ralnelia_Fail] (
    [AdminName] nvarchar(100) NOT NULL DEFAULT (''),
    [LoginIP] nvarchar(50) NOT NULL DEFAULT (''),
    [LoginTime] datetime NULL,
    [FailNum] int NOT NULL DEFAULT (0)
)
GO

CREATE TABLE [Ralnelia_Online] (
    [AdminName] nvarchar(100) NOT NULL DEFAULT (''),
    [OSessionID] nvarchar(100) NOT NULL DEFAULT (''),
    [LoginIP] nvarchar(50) NOT NULL DEFAULT (''),
    [LoginTime] datetime NULL,
    [UpdateTime] datetime NULL
)
GO

CREATE TABLE [Ralnelia_Column] (
    [ColumnID] int IDENTITY(1,1) PRIMARY KEY,
    [ParentID] int NOT NULL DEFAULT (0),
    [Depth] int NOT NULL DEFAULT (0),
    [OrderID] int NOT NULL DEFAULT (0),
    [ColumnType] int NOT NULL DEFAULT (0),
    [ColumnName] nvarchar(100) NOT NULL DEFAULT (''),
    [ColumnDir] nvarchar(100) NOT NULL DEFAULT (''),
    [ColumnTemplate] nvarchar(255) NOT NULL DEFAULT (''),
    [InfoTemplate] nvarchar(255) NOT NULL DEFAULT (''),
    [Keywords] nvarchar(500) NOT NULL DEFAULT (''),
    [Description] nvarchar(1000) NOT NULL DEFAULT (''),
    [VisitURL] nvarchar(500) NOT NULL DEFAULT ('')
)
GO

CREATE TABLE [Ralnelia_Info] (
    [InfoID] int IDENTITY(1,1) PRIMARY KEY,
    [ColumnID] int NOT NULL DEFAULT (0),
    [IsAudit] int NOT NULL DEFAULT (0),
    [Title] nvarchar(255) NOT NULL DEFAULT (''),
    [FontColor] nvarchar(50) NOT NULL DEFAULT (''),
    [InfoPic] nvarchar(500) NOT NULL DEFAULT (''),
    [Intro] ntext NOT NULL DEFAULT (''),
    [Content] ntext NOT NULL DEFAULT (''),
    [Author] nvarchar(100) NOT NULL DEFAULT (''),
    [CopyFrom] nvarchar(255) NOT NULL DEFAULT (''),
    [IsPic] int NOT NULL DEFAULT (0),
    [IsElite] int NOT NULL DEFAULT (0),
    [ViewCount] int NOT NULL DEFAULT (0),
    [PubTime] datetime NULL,
    [AddTime] datetime NULL,
    [Keywords] nvarchar(500) NOT NULL DEFAULT (''),
    [Description] nvarchar(1000) NOT NULL DEFAULT (''),
    [VisitFile] nvarchar(255) NOT NULL DEFAULT (''),
    [VisitUrl] nvarchar(500) NOT NULL DEFAULT ('')
)
GO

CREATE TABLE [Ralnelia_ALinks] (
    [LinkID] int IDENTITY(1,1) PRIMARY KEY,
    [LinkName] nvarchar(100) NOT NULL DEFAULT (''),
    [LinkDes] nvarchar(255) NOT NULL DEFAULT (''),
    [LinkUrl] nvarchar(500) NOT NULL DEFAULT ('')
)
GO

CREATE TABLE [Ralnelia_Label] (
    [LabelID] int IDENTITY(1,1) PRIMARY KEY,
    [IsSystem] int NOT NULL DEFAULT (0),
    [OrderID] int NOT NULL DEFAULT (0),
    [LabelTitle] nvarchar(255) NOT NULL DEFAULT (''),
    [LabelName] nvarchar(100) NOT NULL DEFAULT (''),
    [LabelContent] ntext NOT NULL DEFAULT ('')
)
GO

INSERT INTO [Ralnelia_Admin] ([AdminName], [AdminPass], [LoginIP], [LoginTime], [IsSystem])
VALUES ('admin@example.com', '7FEF6171469E80D32C0559F88B377245', '', '2000-01-01 00:00:00', 1)
GO
