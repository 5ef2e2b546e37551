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
    Value int,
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

-- LocalExpress
CREATE TABLE BusinessExpresses (
    ExpressId uniqueidentifier PRIMARY KEY,
    ExpressNo nvarchar NOT NULL,
    CustomerId bigint NOT NULL,
    CustomerName nvarchar,
    ExpressModeId int,
    ExpressTypeId int,
    ExpressTranTypeId int NOT NULL DEFAULT 1,
    WarehouseId int NOT NULL,
    TargetWarehouseId int NOT NULL,
    PayTypeId tinyint NOT NULL,
    ExpressStatuId tinyint NOT NULL,
    SourceId tinyint NOT NULL DEFAULT 1,
    ExpressSourceId tinyint NOT NULL DEFAULT 0,
    CurrencyCode nvarchar,
    Remark nvarchar,
    CustomerRemark nvarchar,
    GoodAmount decimal,
    FreightAmount decimal,
    Weight decimal,
    Volume decimal,
    IsNeedSettment bit NOT NULL DEFAULT 0,
    PayOn datetime,
    PayByName nvarchar,
    CreatedOn datetime NOT NULL,
    CreatedById bigint NOT NULL DEFAULT 0,
    CreatedByName nvarchar,
    PickupCode nvarchar
);
CREATE TABLE BusinessExpressExtends (
    UniqueId uniqueidentifier PRIMARY KEY,
    ExpressId uniqueidentifier NOT NULL,
    TranToolId int,
    PickupMethodId tinyint,
    IsDeliverGoods bit,
    BillingMethod int,
    CodAmount decimal,
    CodCurrencyCode nvarchar,
    LicensePlate nvarchar,
    Destination nvarchar,
    IsMachineCheck int,
    FeeRate decimal,
    IsCodFreightDeduction bit,
    IsRefuse bit,
    CreatedOn datetime,
    CreatedByName nvarchar,
    ModifiedOn datetime,
    ModifiedByName nvarchar
);
CREATE TABLE Customers (
    CustomerId bigint PRIMARY KEY,
    CustomerCode nvarchar NOT NULL,
    CustomerName nvarchar,
    DefaultCurrencyCode nvarchar,
    Email nvarchar,
    Language nvarchar,
    FrontWebsiteId int NOT NULL DEFAULT 0
);
CREATE TABLE CustomerCodServices (
    UniqueId uniqueidentifier PRIMARY KEY,
    CustomerId bigint NOT NULL,
    FeeRate decimal
);
CREATE TABLE CustomerIdentityInfoes (
    UniqueId uniqueidentifier PRIMARY KEY,
    CustomerId bigint NOT NULL,
    RealName nvarchar,
    IdentityNo nvarchar,
    FrontImageUrl nvarchar,
    BackImageUrl nvarchar,
    CreatedOn datetime NOT NULL
);
CREATE TABLE PackageItem2FinanceDetails (
    UniqueId uniqueidentifier PRIMARY KEY,
    PackageId uniqueidentifier NOT NULL,
    PackageNo nvarchar,
    FeeItem tinyint NOT NULL,
    GoodAmount decimal,
    Credit decimal,
    CurrencyCode nvarchar
);
CREATE TABLE ExpressPackageItems (
    UniqueId uniqueidentifier PRIMARY KEY,
    ExpressId uniqueidentifier NOT NULL,
    ItemName nvarchar,
    ItemTypeId tinyint NOT NULL DEFAULT 1,
    PackageCount int NOT NULL,
    PackageLength decimal,
    PackageWidth decimal,
    PackageHeight decimal,
    Weight decimal,
    Volume decimal,
    CostWeight decimal NOT NULL DEFAULT 0,
    UnitPrice decimal NOT NULL DEFAULT 0,
    ExpressFee decimal NOT NULL DEFAULT 0
);
CREATE TABLE BusinessExpressSplitNoes (
    Id uniqueidentifier PRIMARY KEY,
    ExpressId uniqueidentifier NOT NULL,
    SplitNo nvarchar NOT NULL,
    Sort int NOT NULL
);
CREATE TABLE Express2ContactInfoes (
    UniqueId uniqueidentifier PRIMARY KEY,
    ExpressId uniqueidentifier NOT NULL,
    ReceiverName nvarchar,
    ReceiverMobile nvarchar,
    ReceiverAddress nvarchar,
    ReceiverLatSize decimal,
    ReceiverLngSize decimal,
    SendName nvarchar,
    SendMobile nvarchar,
    SendAddress nvarchar,
    SendLatSize decimal,
    SendLngSize decimal,
    AddressLabel nvarchar
);
CREATE TABLE Express2ImageInfos (
    UniqueId uniqueidentifier PRIMARY KEY,
    ExpressId uniqueidentifier NOT NULL,
    ImageUrl nvarchar,
    TypeId tinyint NOT NULL
);
CREATE TABLE ExpressOperationTraces (
    UniqueId uniqueidentifier PRIMARY KEY,
    ExpressId uniqueidentifier NOT NULL,
    ExpressStatuId tinyint NOT NULL,
    WarehouseId int NOT NULL,
    TargetWarehouseId int,
    OperationOn datetime NOT NULL,
    OperationName nvarchar
);
CREATE TABLE StockOutCollectBoxes (
    UniqueId uniqueidentifier PRIMARY KEY,
    CollectSerialNo nvarchar NOT NULL,
    CheckUniqueId uniqueidentifier,
    WarehouseId int NOT NULL,
    TargetWarehouseId int,
    CTWOrderNo nvarchar,
    InStockStatusId tinyint NOT NULL DEFAULT 0,
    TotalPcs int NOT NULL DEFAULT 0,
    TotalWeight decimal,
    TotalVolume decimal,
    BoxLength decimal,
    BoxWidth decimal,
    BoxHeight decimal,
    DeletionStateCode int NOT NULL DEFAULT 0,
    CreatedOn datetime NOT NULL,
    CreatedByName nvarchar,
    ModifiedOn datetime,
    ModifiedByName nvarchar
);
CREATE TABLE Express2CollectBoxes (
    UniqueId uniqueidentifier PRIMARY KEY,
    ExpressId uniqueidentifier NOT NULL,
    CollectUniqueId uniqueidentifier NOT NULL
);
CREATE TABLE StockOutCheckInfoes (
    UniqueId uniqueidentifier PRIMARY KEY,
    OrderNo nvarchar NOT NULL,
    WarehouseId int NOT NULL,
    TargetWarehouseId int,
    TotalPcs int NOT NULL DEFAULT 0,
    TotalWeight decimal,
    TotalVolume decimal,
    CreatedOn datetime NOT NULL,
    CreatedByName nvarchar
);
CREATE TABLE ExpressFreightPrices (
    UniqueId uniqueidentifier PRIMARY KEY,
    FromWarehouseId int NOT NULL,
    ToWarehouseId int NOT NULL,
    WeightPrice decimal NOT NULL,
    VolumePrice decimal NOT NULL,
    MaxWeight decimal NOT NULL,
    MaxVolume decimal NOT NULL
);
CREATE TABLE TransportPackageFeeRates (
    SourceId tinyint PRIMARY KEY,
    Rate decimal NOT NULL
);
CREATE TABLE ChargeStates (
    ExpressNo nvarchar PRIMARY KEY,
    StateId int NOT NULL,
    OperUserId bigint,
    OperUserName nvarchar,
    ModifiedOn datetime NOT NULL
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
