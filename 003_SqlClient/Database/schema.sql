-- The one SQLite database that serves every logical database. GUIDs are stored as text.

CREATE TABLE SequenceNumbers (Name TEXT PRIMARY KEY, Value INTEGER NOT NULL);

-- Passport
CREATE TABLE Users (
    UserID integer PRIMARY KEY,
    LoginName nvarchar NOT NULL,
    NativeName nvarchar,
    UserStatusId tinyint NOT NULL DEFAULT 1,
    SimplePassword nvarchar,
    PasswordErrorTotalTimes int,
    PasswordErrorTimes int,
    DeletionStateCode int NOT NULL DEFAULT 0,
    CultureInfoName nvarchar,
    ModifiedOn datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
    MobileSessionKey uniqueidentifier,
    SessionId uniqueidentifier NOT NULL,
    WorkingWarehouseId int
);
CREATE TABLE User2Computer (
    ID uniqueidentifier PRIMARY KEY,
    UserID bigint NOT NULL,
    ComputerName nvarchar,
    MacAddress nvarchar,
    DHID nvarchar,
    CPUID nvarchar,
    IsEnabled bit,
    CreateOn datetime NOT NULL
);
CREATE TABLE User2LoginInfoCollection (
    ID uniqueidentifier PRIMARY KEY,
    UserID bigint NOT NULL,
    IPAddress nvarchar,
    OperationTime datetime NOT NULL,
    LoginStatus tinyint NOT NULL,
    Remark nvarchar
);
CREATE TABLE User2MacAddress (
    ID uniqueidentifier PRIMARY KEY,
    UserID int NOT NULL,
    MacAddress nvarchar,
    CreatedOn datetime NOT NULL,
    ComputerID uniqueidentifier
);
CREATE TABLE User2Rights (
    ID uniqueidentifier PRIMARY KEY,
    UserID bigint NOT NULL,
    RightId int NOT NULL
);
CREATE TABLE Applications (
    ApplicationId integer PRIMARY KEY,
    ApplicationName nvarchar,
    UniqueId uniqueidentifier NOT NULL,
    Secret nvarchar NOT NULL,
    DeletionStateCode int NOT NULL DEFAULT 0
);
CREATE TABLE MessageFormats (
    Code nvarchar PRIMARY KEY,
    Cn nvarchar, En nvarchar, Th nvarchar, Kh nvarchar, Vn nvarchar, Id nvarchar, PE nvarchar
);

-- ERP
CREATE TABLE Warehouses (
    WarehouseId integer PRIMARY KEY,
    WarehouseName nvarchar,
    WarehouseTypeId tinyint,
    UniqueId uniqueidentifier,
    DeletionStateCode int NOT NULL DEFAULT 0
);
CREATE TABLE CustomersProspectives (
    ID uniqueidentifier PRIMARY KEY,
    CustomerName nvarchar,
    Mobile nvarchar,
    CustomerType tinyint NOT NULL,
    WorkingType nvarchar,
    OperatorId int,
    OperatorName nvarchar
);
CREATE TABLE Base_Dictionary (
    UniqueId uniqueidentifier PRIMARY KEY,
    Type int NOT NULL,
    DataIndex int NOT NULL,
    CnName nvarchar, EnName nvarchar, VNName nvarchar, THName nvarchar, IDName nvarchar, KHName nvarchar
);
CREATE TABLE AbroadTransportationRoutes (
    UniqueId uniqueidentifier PRIMARY KEY,
    RouteName nvarchar,
    RouteCnName nvarchar,
    RouteEnName nvarchar,
    WebsiteId int NOT NULL,
    DeletionStateCode int NOT NULL DEFAULT 0
);
