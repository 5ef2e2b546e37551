using System;

namespace Mellatec.Api.Enums
{
    /// <summary>
    /// The Chinese and English names of an enum member, read by L(language).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class TextAttribute : Attribute
    {
        public TextAttribute(string cn, string en)
        {
            Cn = cn;
            En = en;
        }

        public string Cn { get; }

        public string En { get; }
    }

    /// <summary>
    /// Card type of a transfer card (AbroadStockOutCardRecords.CardTypeId) and car type of a
    /// transfer sign record. Several names share one value: a record signed in for a transit move
    /// goes on the transfer card scanned by TransferType 5; bag-out cards take TransferType 10.
    /// </summary>
    public enum CardType
    {
        [Text("中转移库", "Transfer move")]
        TransferOfDetail = 5,
        FengcangYunDan = 5,
        IN_轻小件 = 5,
        中转移库 = 5,
        [Text("立刻分拨", "Dispatch now")]
        立刻分拨 = 6,
        [Text("中转分拨", "Transfer dispatch")]
        中转分拨 = 7,
        [Text("集包出库", "Bag out")]
        BagOut = 10,
        NormalDan = 10
    }

    /// <summary>
    /// What a transfer sign record or card link stands for (BusinessEnumValue, link TypeId).
    /// </summary>
    public enum TransferSignEnum
    {
        [Text("集包号", "Collect box")]
        单号 = 1,
        [Text("打印箱号", "Printed box")]
        打印箱 = 2,
        物流件转运 = 2,
        [Text("物流箱号", "Logistics box")]
        物流箱 = 3,
        [Text("转仓件", "Transfer parcel")]
        转仓件 = 4,
        [Text("本地单", "Local express")]
        本地单 = 5,
        [Text("合包号", "Merge number")]
        MergeBox = 16
    }

    /// <summary>
    /// Link TypeId written by a TransferType 5 scan; same values as TransferSignEnum.
    /// </summary>
    public enum OutboundBoundType
    {
        收集包号 = 1,
        打印箱号 = 2,
        箱子号 = 3,
        转仓件号 = 4,
        单号明细编号 = 5
    }

    /// <summary>
    /// Link TypeId written by a TransferType 10 scan; same values as TransferSignEnum.
    /// </summary>
    public enum CollectionBoxType
    {
        SortingCenter2CollectBox = 2,
        WarehouseBox = 3,
        StockIn = 4,
        SortingOrderNo = 5
    }

    public enum StockInTypes
    {
        FengcangYunDan = 2
    }

    public enum CollectBoundForwarderEnums
    {
        出库单和包号 = 16
    }

    /// <summary>
    /// TransferSignRecords.StatusEnumValue: 0 waiting, 1 on a transfer card.
    /// </summary>
    public enum TransferSignStatusEnums
    {
        已生成 = 1
    }

    public enum TransferMergeStateEnum
    {
        已签收 = 0
    }

    public enum TransferSignStatus
    {
        OpratedCar = 1
    }

    public enum TranferEnum
    {
        TransferSignOfMoveCar = 1
    }

    public enum GeneralEnum
    {
        False = 0
    }

    public enum SourceEnum
    {
        WarehouseBill = 1
    }

    /// <summary>
    /// StockOutBoxes.InStockStatusId of a box in transfer.
    /// </summary>
    public enum InStockStatusType
    {
        转仓装车 = 8,
        转仓入库 = 9
    }

    /// <summary>
    /// Warehouse ids with a rule of their own.
    /// </summary>
    public enum WarehouseType
    {
        德邦转仓 = 8
    }

    /// <summary>
    /// TransnationalExpressOrders.StatuId and operation record TypeId of transfer parcels.
    /// </summary>
    public enum TransnationalExpressOrderType
    {
        收件签收 = 31,
        转仓装车 = 34
    }

    /// <summary>
    /// TransnationalExpressOrders.ServiceTypeId.
    /// </summary>
    public enum TransportTypeEnum
    {
        转仓件 = 2
    }

    public enum DeletionStateCodeType
    {
        正常 = 0
    }

    public enum DeletionStateCode
    {
        Normal = 0,
        NormalState = 0,
        NoDeleted = 0,
        Deleted = 1
    }

    /// <summary>
    /// AbroadStockOutCardRecords.StatuId: 0 created, 1 loaded, 2 out for delivery, 3 received,
    /// 4 signed and charged, 5 waiting for payment.
    /// </summary>
    public enum TransferStatus
    {
        Loaded = 1,
        Delivery = 2,
        Received = 3,
        ToBePaid = 5
    }

    public enum TransferStatuEnum
    {
        已经签收 = 3
    }

    /// <summary>
    /// TransferOperationLogs.OperationType.
    /// </summary>
    public enum TransferOperationLogsTypeEnum
    {
        处理海外异常 = 1,
        发布到下一邮局 = 2
    }

    public enum TransferOperationType
    {
        ReturnTransfer = 3
    }

    /// <summary>
    /// Load car state; 0 stands for "all" in the status lists.
    /// </summary>
    public enum LoadCarStatu
    {
        [Text("装车中", "Loading")]
        Loading = 1,
        [Text("派送中", "Delivery")]
        Delivery = 2
    }

    public enum LoadCarType
    {
        Transfer = 1
    }

    /// <summary>
    /// Card type of a transfer card that is on a load car.
    /// </summary>
    public enum BusinessType
    {
        Transfer = 5
    }

    public enum TransferScanReturnReason
    {
        目标仓错误 = 1,
        包裹破损 = 2,
        其他 = 3
    }
}
