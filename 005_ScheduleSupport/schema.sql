-- The SQL Server tables and columns that ScheduleSupport reads and writes.
CREATE DATABASE DradaDor;
GO
USE DradaDor;
GO
CREATE TABLE Config (
    PropertyName   nvarchar(100) NOT NULL,
    InstanceNumber int           NOT NULL,
    PropertyValue  nvarchar(max) NULL
);
INSERT INTO Config (PropertyName, InstanceNumber, PropertyValue) VALUES ('LNSNetworkName', 1, ''), ('LNSNetworkInterfaceName', 1, '');
CREATE TABLE Ddns (
    ID                 int IDENTITY(1,1) PRIMARY KEY,
    IpAddressPrivate   nvarchar(100) NULL,
    IpAddressPublic    nvarchar(100) NULL,
    URL1               nvarchar(400) NULL,
    URLDescription1    nvarchar(200) NULL,
    JobID              nvarchar(50)  NULL,
    CustomerID         nvarchar(50)  NULL,
    InetAdminPassword  nvarchar(100) NULL
);
CREATE TABLE Points (
    ID               int IDENTITY(1,1) PRIMARY KEY,
    LogicName        nvarchar(200) NULL,
    EnableScheduling nvarchar(5)   NULL,
    Schedule1ID int NOT NULL DEFAULT 0,  Schedule2ID int NOT NULL DEFAULT 0,  Schedule3ID int NOT NULL DEFAULT 0,
    Schedule4ID int NOT NULL DEFAULT 0,  Schedule5ID int NOT NULL DEFAULT 0,  Schedule6ID int NOT NULL DEFAULT 0,
    Schedule7ID int NOT NULL DEFAULT 0,  Schedule8ID int NOT NULL DEFAULT 0,  Schedule9ID int NOT NULL DEFAULT 0,
    Schedule10ID int NOT NULL DEFAULT 0, Schedule11ID int NOT NULL DEFAULT 0, Schedule12ID int NOT NULL DEFAULT 0,
    Schedule13ID int NOT NULL DEFAULT 0, Schedule14ID int NOT NULL DEFAULT 0, Schedule15ID int NOT NULL DEFAULT 0
);
CREATE TABLE Schedules (
    ID             int IDENTITY(1,1) PRIMARY KEY,
    Description    nvarchar(200) NULL,
    SiteID         int NULL,
    SiteScheduleID int NULL,
    StartDateTime  datetime NULL,
    EndDateTime    datetime NULL,
    SeriesID       int NULL,
    IsHoliday      bit NULL,
    IsActive       bit NULL,
    EveryMo bit NULL, EveryTu bit NULL, EveryWe bit NULL, EveryTh bit NULL,
    EveryFr bit NULL, EverySa bit NULL, EverySu bit NULL
);
CREATE TABLE Overrides (
    ID          int IDENTITY(1,1) PRIMARY KEY,
    Description nvarchar(200) NULL,
    UserID      int NULL,
    StartTime   datetime NULL,
    EndTime     datetime NULL,
    PointID     int NULL,
    SeriesID    int NULL
);
CREATE TABLE Holidays (
    ID          int IDENTITY(1,1) PRIMARY KEY,
    HolidayName nvarchar(200) NULL,
    HolidayDate datetime NULL,
    StartDate   datetime NULL,
    EndDate     datetime NULL,
    SeriesID    int NULL
);
GO
CREATE DATABASE InetLogs;
GO
USE InetLogs;
GO
CREATE TABLE DailyLog (
    ID           int IDENTITY(1,1) PRIMARY KEY,
    EventTime    nvarchar(50)  NULL,
    Message      nvarchar(max) NULL,
    Category     nvarchar(100) NULL,
    UserID       nvarchar(20)  NULL,
    Program      nvarchar(100) NULL,
    UserLocation nvarchar(100) NULL
);
CREATE TABLE WhatsMyIp (
    ID             int IDENTITY(1,1) PRIMARY KEY,
    IpAddress      nvarchar(100) NULL,
    URL2           nvarchar(400) NULL,
    URLDescription2 nvarchar(200) NULL,
    URL3           nvarchar(400) NULL,
    URLDescription3 nvarchar(200) NULL,
    URL4           nvarchar(400) NULL,
    URLDescription4 nvarchar(200) NULL
);
GO
