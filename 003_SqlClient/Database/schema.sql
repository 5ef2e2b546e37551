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

-- Apps
CREATE TABLE AppDeviceTypes (
    DeviceTypeId uniqueidentifier PRIMARY KEY,
    DeviceTypeName nvarchar NOT NULL,
    IsApple bit NOT NULL DEFAULT 0,
    IsGoogle bit NOT NULL DEFAULT 0,
    IsMicrosoft bit NOT NULL DEFAULT 0,
    CreatedById bigint NOT NULL DEFAULT 0,
    CreatedByName nvarchar NOT NULL DEFAULT '',
    CreatedOn datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ModifiedById bigint NOT NULL DEFAULT 0,
    ModifiedByName nvarchar NOT NULL DEFAULT '',
    ModifiedOn datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
    DeletionStateCode tinyint NOT NULL DEFAULT 0,
    UniqueId uniqueidentifier NOT NULL
);
CREATE TABLE Apps (
    AppId uniqueidentifier PRIMARY KEY,
    DeviceTypeId uniqueidentifier NOT NULL,
    AppName nvarchar NOT NULL,
    AppStoreLink nvarchar,
    GoogleMarketLink nvarchar,
    CreatedById bigint NOT NULL DEFAULT 0,
    CreatedByName nvarchar NOT NULL DEFAULT '',
    CreatedOn datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ModifiedById bigint NOT NULL DEFAULT 0,
    ModifiedByName nvarchar NOT NULL DEFAULT '',
    ModifiedOn datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
    DeletionStateCode tinyint NOT NULL DEFAULT 0,
    UniqueId uniqueidentifier NOT NULL
);
CREATE TABLE AppVersions (
    VersionId uniqueidentifier PRIMARY KEY,
    AppId uniqueidentifier NOT NULL,
    Version nvarchar NOT NULL,
    MajorVersion int NOT NULL DEFAULT 0,
    MinorVersion int NOT NULL DEFAULT 0,
    IsForbidden bit NOT NULL DEFAULT 0,
    NewestDescription nvarchar,
    CreatedById bigint NOT NULL DEFAULT 0,
    CreatedByName nvarchar NOT NULL DEFAULT '',
    CreatedOn datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
    ModifiedById bigint NOT NULL DEFAULT 0,
    ModifiedByName nvarchar NOT NULL DEFAULT '',
    ModifiedOn datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
    DeletionStateCode tinyint NOT NULL DEFAULT 0,
    UniqueId uniqueidentifier NOT NULL,
    IsAvailable bit NOT NULL DEFAULT 0,
    IsForceUpdating bit NOT NULL DEFAULT 0
);

-- Accounts
CREATE TABLE InStockStatus (
    ID tinyint PRIMARY KEY,
    CnName nvarchar,
    DeletionStateCode tinyint NOT NULL DEFAULT 0
);
CREATE TABLE Companies (
    CompanyId bigint PRIMARY KEY,
    CnName nvarchar,
    DeletionStateCode tinyint NOT NULL DEFAULT 0
);
CREATE TABLE Company2CompanyTypes (
    CompanyId bigint NOT NULL,
    TypeId int NOT NULL,
    PRIMARY KEY (CompanyId, TypeId)
);
CREATE TABLE SmsDevInfos (
    ICCID nvarchar PRIMARY KEY,
    IMSI nvarchar,
    SCode nvarchar,
    SIMNum nvarchar,
    CreatedOn datetime NOT NULL,
    ModifiedOn datetime NOT NULL
);
CREATE TABLE SmsRecords (
    Id uniqueidentifier PRIMARY KEY,
    ICCID nvarchar,
    IMSI nvarchar,
    SCode nvarchar,
    SendNumber nvarchar,
    SendDate datetime NOT NULL,
    Content nvarchar,
    UserId bigint,
    CreatedOn datetime NOT NULL
);
