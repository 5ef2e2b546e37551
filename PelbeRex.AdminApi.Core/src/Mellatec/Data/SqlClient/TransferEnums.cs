namespace Mellatec.Data.SqlClient
{
    /// <summary>
    /// StockOutBoxes.InStockStatusId of a logistics box signed in for transfer.
    /// </summary>
    public enum InStockStatusEnum
    {
        ChinaDelivery = 2,
        已支付 = 6,
        已回传 = 7
    }

    /// <summary>
    /// TransnationalExpressOrders.StatuId and operation record TypeId.
    /// </summary>
    public enum TransnationalOrderStatusEnum
    {
        Picking = 11,
        LoadPick = 12,
        Signing = 31,
        转仓完成 = 36
    }

    /// <summary>
    /// TransferSignRecords.StatusEnumValue.
    /// </summary>
    public enum TransferSingStatusEnums
    {
        WaitHandle = 0,
        Complete = 1
    }

    /// <summary>
    /// AbroadStockOutCardRecords.StatuId set when a card is created.
    /// </summary>
    public enum AbroadCardStatusEnums
    {
        Create = 0,
        SingerComplete = 4
    }

    /// <summary>
    /// Passport Warehouses.WarehouseTypeId.
    /// </summary>
    public enum WarehouseTypeEnums
    {
        中转仓 = 10,
        国内分拨中心 = 15
    }

    public enum CarTypeEnums
    {
        CP1 = 5
    }

    public enum OperationCollectBussinessTypeEnum
    {
        合单入库 = 16
    }
}
