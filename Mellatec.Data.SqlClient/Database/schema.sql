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
    DeletionStateCode int NOT NULL DEFAULT 0,
    WarehouseEnName nvarchar,
    WarehouseKhName nvarchar,
    WebsiteId int,
    RouteId uniqueidentifier,
    IsAbroad bit NOT NULL DEFAULT 0,
    IsForTest bit NOT NULL DEFAULT 0,
    IsNative bit NOT NULL DEFAULT 0,
    IsAgent bit NOT NULL DEFAULT 0,
    IsFenCang bit NOT NULL DEFAULT 0,
    IsZongCang bit NOT NULL DEFAULT 0,
    IsJinBian bit NOT NULL DEFAULT 0,
    Tel nvarchar,
    Address nvarchar,
    EnAddress nvarchar,
    KhAddress nvarchar,
    LatSize decimal,
    LngSize decimal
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
    Code nvarchar,
    CnName nvarchar, EnName nvarchar, VNName nvarchar, THName nvarchar, IDName nvarchar, KHName nvarchar
);
CREATE TABLE AbroadTransportationRoutes (
    UniqueId uniqueidentifier PRIMARY KEY,
    RouteName nvarchar,
    RouteCnName nvarchar,
    RouteEnName nvarchar,
    WebsiteId int NOT NULL,
    DeletionStateCode int NOT NULL DEFAULT 0,
    IsSelf bit NOT NULL DEFAULT 0
);

-- Transfer
CREATE TABLE Storages (
    StorageId integer PRIMARY KEY,
    WarehouseId int NOT NULL,
    StorageCode nvarchar
);
CREATE TABLE StoragesMapAbilities (
    UniqueId uniqueidentifier PRIMARY KEY,
    StorageId bigint NOT NULL,
    StorageAbilityEnumValue int NOT NULL,
    DeletionStateCode bit NOT NULL DEFAULT 0
);
CREATE TABLE AbroadStockOutCardRecords (
    UniqueId uniqueidentifier PRIMARY KEY,
    SerialNo nvarchar,
    WarehouseId int NOT NULL,
    StorageId bigint,
    TargetWarehouseId int,
    TargetStorageId bigint,
    CardTypeId tinyint NOT NULL,
    StatuId tinyint NOT NULL,
    StockOutOn datetime,
    StockOutByName nvarchar,
    PayFreightOn datetime,
    CarrierContact nvarchar,
    CarrierMobile nvarchar,
    CardOrderNo nvarchar,
    RouteId uniqueidentifier,
    StartingTime datetime,
    ExpectSendTime datetime,
    ExpectSendById bigint,
    ExpectSendByName nvarchar,
    CreatedOn datetime NOT NULL,
    CreatedById bigint NOT NULL,
    CreatedByName nvarchar,
    ModifiedOn datetime,
    ModifiedById bigint,
    ModifiedByName nvarchar
);
CREATE TABLE StockOutCollect2AbroadCardRecords (
    UniqueId uniqueidentifier PRIMARY KEY,
    RecordId uniqueidentifier NOT NULL,
    CollectUniqueId uniqueidentifier NOT NULL,
    ParentId uniqueidentifier,
    TypeId tinyint NOT NULL,
    BusinessNo nvarchar,
    MergeNO nvarchar,
    DeviceId nvarchar,
    RemoveReason nvarchar,
    TransferSignUniqueId uniqueidentifier,
    DeletionStateCode tinyint NOT NULL DEFAULT 0,
    CreatedOn datetime NOT NULL,
    CreatedById bigint NOT NULL,
    CreatedByName nvarchar,
    ModifiedOn datetime,
    ModifiedById bigint,
    ModifiedByName nvarchar
);
CREATE TABLE TransferSignRecords (
    UniqueId uniqueidentifier PRIMARY KEY,
    SignWarehouseId int NOT NULL,
    SignStorageId bigint,
    TargetWarehouseId int NOT NULL,
    TargetStorageId bigint,
    BusinessOrderNo nvarchar,
    BusinessUniqueId uniqueidentifier NOT NULL,
    BusinessEnumValue tinyint NOT NULL,
    StatusEnumValue tinyint NOT NULL,
    CarTypeEnumValue tinyint,
    IsAloneCreated bit NOT NULL DEFAULT 0,
    IsShare bit NOT NULL DEFAULT 0,
    MergeParentUniqueId uniqueidentifier,
    MappingCollectUniqueId uniqueidentifier,
    DeletionStateCode bit NOT NULL DEFAULT 0,
    CreatedOn datetime NOT NULL,
    CreatedById bigint NOT NULL,
    CreatedByName nvarchar,
    LastModifiedOn datetime,
    LastModifiedById bigint,
    LastModifiedByName nvarchar
);
CREATE TABLE TransferOperationLogs (
    UniqueId uniqueidentifier PRIMARY KEY,
    BusinessUniqueId uniqueidentifier NOT NULL,
    OperationType tinyint NOT NULL,
    OperationOn datetime NOT NULL,
    OperationById bigint NOT NULL,
    OperationByName nvarchar,
    Remark nvarchar
);
CREATE TABLE AbroadTransferLoadCarRecords (
    UniqueId uniqueidentifier PRIMARY KEY,
    SerialNo nvarchar,
    RouteId uniqueidentifier NOT NULL,
    CarTypeId tinyint NOT NULL,
    StatuId tinyint NOT NULL,
    WarehouseId int NOT NULL,
    TargetWarehouseId int NOT NULL,
    CarNumber nvarchar,
    CarrierContact nvarchar,
    CarrierMobile nvarchar,
    DeliveryOn datetime,
    DeliveryById bigint,
    DeliveryByName nvarchar,
    CreatedOn datetime NOT NULL,
    CreatedById bigint NOT NULL,
    CreatedByName nvarchar,
    ModifiedOn datetime,
    ModifiedById bigint,
    ModifiedByName nvarchar
);
CREATE TABLE AbroadTransferLoadCarDetails (
    UniqueId uniqueidentifier PRIMARY KEY,
    RecordUniqueId uniqueidentifier NOT NULL,
    BusinessUniqueId uniqueidentifier NOT NULL,
    DeletionStateCode tinyint NOT NULL DEFAULT 0,
    DeletionOn datetime,
    DeletionById bigint,
    DeletionByName nvarchar,
    WarehouseName nvarchar,
    TargetWarehouseName nvarchar,
    CreatedOn datetime NOT NULL,
    CreatedById bigint NOT NULL,
    CreatedByName nvarchar
);
CREATE TABLE AbroadTransferReleaseImages (
    UniqueId uniqueidentifier PRIMARY KEY,
    BusinessUniqueId uniqueidentifier NOT NULL,
    ImageUrl nvarchar
);
CREATE TABLE StockOutCollect2ReceiveRecords (
    UniqueId uniqueidentifier PRIMARY KEY,
    CollectUniqueId uniqueidentifier NOT NULL,
    RecordId uniqueidentifier,
    SignInOn datetime,
    PayFreightOn datetime,
    CTWOrderNo nvarchar,
    Weight decimal NOT NULL DEFAULT 0,
    Voulme decimal NOT NULL DEFAULT 0,
    TargetWarehouseId int
);
CREATE TABLE StockInOrderPrintBoxDetails (
    UniqueId uniqueidentifier PRIMARY KEY,
    BoxSerialNo nvarchar,
    PringBoxNo nvarchar,
    PrintCollectNo nvarchar
);
CREATE TABLE StockOutBoxes (
    BoxId integer PRIMARY KEY,
    UniqueId uniqueidentifier NOT NULL,
    BoxSerialNo nvarchar,
    WarehouseId int NOT NULL,
    TargetWarehouseId int,
    CollectUniqueId uniqueidentifier,
    InStockStatusId tinyint NOT NULL DEFAULT 0,
    ShouldIncomeCN2THFreightAmount decimal,
    PayFreightOn datetime,
    DeletionStateCode tinyint NOT NULL DEFAULT 0,
    CustomerCode nvarchar,
    CreatedOn datetime NOT NULL DEFAULT CURRENT_TIMESTAMP,
    IsNeedPayFreight bit NOT NULL DEFAULT 0,
    VerificationOn datetime,
    VerificationCode nvarchar,
    SynNotifiedOn datetime,
    CalculateFreightTypeId tinyint NOT NULL DEFAULT 0,
    OrderNo nvarchar,
    Remark nvarchar,
    BoxWeight decimal,
    BoxVolume decimal,
    TranationalFreightTypeId tinyint,
    BoxGoodTypeId tinyint,
    BoxCategoryId int,
    VipCode nvarchar,
    AuditedById bigint,
    AuditedByName nvarchar,
    AuditedOn datetime,
    ModifiedById bigint,
    ModifiedByName nvarchar,
    ModifiedOn datetime,
    AbroadBoxWeight decimal,
    AbroadBoxVolume decimal,
    CTWOrderNo nvarchar,
    StockOutOn datetime,
    StockOutById bigint,
    StockOutByName nvarchar,
    StorageId bigint
);
CREATE TABLE TransnationalExpressOrders (
    TransnationalId integer PRIMARY KEY,
    UniqueId uniqueidentifier NOT NULL,
    OrderNo nvarchar,
    CreatedOn datetime NOT NULL,
    WarehouseId int NOT NULL,
    TargetWarehouseId int,
    ServiceTypeId int,
    ShouldCustomerAbroadFreight decimal,
    PayFreightOn datetime,
    StatuId tinyint NOT NULL DEFAULT 0,
    PickUpTypeId tinyint NOT NULL DEFAULT 0,
    DeletionStateCode tinyint NOT NULL DEFAULT 0,
    RecordId uniqueidentifier,
    CustomerCode nvarchar,
    Mobile nvarchar,
    RandomCode nvarchar,
    ReceiverName nvarchar,
    Address nvarchar,
    LatSize decimal,
    LngSize decimal,
    RemindCount int NOT NULL DEFAULT 0,
    LastRemindTime datetime,
    DeliveryArriveTime datetime
);
CREATE TABLE TransnationalExpressOrderItems (
    UniqueId uniqueidentifier PRIMARY KEY,
    TransnationalId bigint NOT NULL,
    BoxId bigint,
    PickById bigint,
    PickByName nvarchar,
    PickOn datetime
);
CREATE TABLE TransnationalOrderOperationRecords (
    UniqueId uniqueidentifier PRIMARY KEY,
    TransnationalId bigint NOT NULL,
    TypeId tinyint NOT NULL,
    OperationTime datetime NOT NULL,
    OperationById bigint NOT NULL,
    OperationByName nvarchar,
    BusinessId uniqueidentifier,
    ReasonId tinyint,
    Remark nvarchar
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
    IsSpecial bit,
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
    CTWOrderNo nvarchar,
    VipCode nvarchar,
    CheckUniqueId uniqueidentifier,
    WarehouseId int NOT NULL,
    TargetWarehouseId int,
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
    ModifiedByName nvarchar,
    TranationalFreightTypeId tinyint,
    ParentId uniqueidentifier,
    Remark nvarchar,
    ModifiedById bigint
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

-- AdminOrders: the warehouses of a user, the collect bag and waiting packages
CREATE TABLE User2Warehouses (
    UserId bigint NOT NULL,
    WarehouseId int NOT NULL,
    PRIMARY KEY (UserId, WarehouseId)
);
CREATE TABLE StockInOrders (
    StockInOrderId bigint PRIMARY KEY,
    StockInSerialNo nvarchar,
    BoxId bigint,
    StockOutOrderId bigint
);
CREATE TABLE ShopPackages (
    Id uniqueidentifier PRIMARY KEY,
    ShopName nvarchar,
    OrderNo nvarchar,
    ExpressNo nvarchar NOT NULL,
    WarehouseId int,
    ChargeStateId tinyint NOT NULL DEFAULT 0,
    ChargedById bigint,
    ChargedByName nvarchar,
    ChargedOn datetime,
    CreatedOn datetime NOT NULL
);
CREATE TABLE ShopPackageItems (
    Id uniqueidentifier PRIMARY KEY,
    PackageId uniqueidentifier NOT NULL,
    ItemId bigint NOT NULL,
    Quantity int NOT NULL,
    SignedQuantity int
);
CREATE TABLE OrderItems (
    ItemId bigint PRIMARY KEY,
    ProductName nvarchar,
    ChargeStateId tinyint NOT NULL DEFAULT 0
);

-- LoadCar
CREATE TABLE DistributionServiceBoxes (
    BoxSerialNo nvarchar PRIMARY KEY
);
CREATE TABLE TransnationalOrder2PickingHandOvers (
    UniqueId uniqueidentifier PRIMARY KEY,
    SerialNo nvarchar NOT NULL,
    WarehouseId int NOT NULL,
    StatuId tinyint NOT NULL
);
CREATE TABLE AbroadTransferBoxRecords (
    UniqueId uniqueidentifier PRIMARY KEY,
    BoxSerialNo nvarchar
);
CREATE TABLE TransnationalExpressOrder2ImgageInfos (
    UniqueId uniqueidentifier PRIMARY KEY,
    TypeId tinyint NOT NULL,
    TransnationaUniquelId uniqueidentifier NOT NULL,
    ImageUrl nvarchar
);
CREATE TABLE TransnationalExpressSignFaileds (
    UniqueId uniqueidentifier PRIMARY KEY,
    TransnationalId bigint NOT NULL,
    OrderNo nvarchar,
    ExpressNo nvarchar,
    FailedNumber int NOT NULL,
    FailedStatus nvarchar,
    FailedReasons nvarchar,
    FailedOn datetime,
    CreateOn datetime NOT NULL,
    CreatedById int NOT NULL,
    IsSend bit NOT NULL DEFAULT 0
);
CREATE TABLE ExpressPlatforms (
    CustomerCode nvarchar PRIMARY KEY,
    PlatformType int NOT NULL
);

-- AdminOrders: transnational orders, pick-up lists and operation records
CREATE TABLE StockOutOrders (
    StockOutOrderId bigint PRIMARY KEY,
    StockOutSerialNo nvarchar,
    TargetWarehouseId int NOT NULL,
    CreatedOn datetime NOT NULL
);
CREATE TABLE LogisticsOperationRecords (
    ID uniqueidentifier PRIMARY KEY,
    WarehouseId int NOT NULL,
    OperationOn datetime NOT NULL,
    OperationById bigint NOT NULL,
    OperationByName nvarchar,
    OperationTypeId tinyint NOT NULL,
    BoxTypeId tinyint,
    IP nvarchar,
    Remark nvarchar,
    ExecutedOn datetime
);
-- The names of TransnationalExpressOrders.StatuId (the value table of ExpressOrderStatusEnum) and PickUpTypeId.
CREATE VIEW TransnationalOrderStatuNames (StatuId, StatuName) AS VALUES
    (1, '已创建'), (8, '已到达目的地'), (9, '部分到货'), (10, '待拣货'), (11, '已拣货'), (12, '已装车待派送'),
    (13, '已派送'), (14, '已入柜'), (15, '已到柜'), (20, '已退回'), (21, '派送失败'), (22, '派送中'),
    (23, '已自提'), (30, '已完成'), (31, '已签收'), (34, '中转出库'), (36, '中转完成');
CREATE VIEW TransnationalOrderPickUpTypes (PickUpTypeId, TypeName) AS VALUES
    (1, '送货上门'), (2, '快递柜自提'), (3, '网点自提');
-- An order with the names of its status, pick-up type and warehouse, and its latest picker
-- (operation 11) and loader (operation 12).
CREATE VIEW TransnationalOrderInfos AS
SELECT o.*, s.StatuName AS Status, p.TypeName AS PickUpType, w.WarehouseName,
       (SELECT r.OperationByName FROM TransnationalOrderOperationRecords r WHERE r.TransnationalId = o.TransnationalId AND r.TypeId = 11 ORDER BY r.OperationTime DESC LIMIT 1) AS 拣货员,
       (SELECT r.OperationByName FROM TransnationalOrderOperationRecords r WHERE r.TransnationalId = o.TransnationalId AND r.TypeId = 12 ORDER BY r.OperationTime DESC LIMIT 1) AS 派件员
FROM TransnationalExpressOrders o
LEFT JOIN TransnationalOrderStatuNames s ON s.StatuId = o.StatuId
LEFT JOIN TransnationalOrderPickUpTypes p ON p.PickUpTypeId = o.PickUpTypeId
LEFT JOIN Warehouses w ON w.WarehouseId = o.WarehouseId;

-- AdminOrders: picking, signing and release
CREATE TABLE AsyncProcessingRecords (
    UniqueId uniqueidentifier PRIMARY KEY,
    AsyncTypeId tinyint NOT NULL,
    BussinessId uniqueidentifier NOT NULL,
    FinishTime datetime,
    CreatedById bigint NOT NULL,
    CreatedByName nvarchar,
    CreatedOn datetime NOT NULL,
    ModifiedById bigint NOT NULL,
    ModifiedByName nvarchar,
    ModifiedOn datetime NOT NULL
);
CREATE TABLE PackageSignRecords (
    UniqueId uniqueidentifier PRIMARY KEY,
    ExpressNo nvarchar NOT NULL,
    CompanyId bigint NOT NULL,
    WarehouseId int NOT NULL,
    UserId bigint NOT NULL,
    UserName nvarchar,
    OperationTime datetime NOT NULL
);
