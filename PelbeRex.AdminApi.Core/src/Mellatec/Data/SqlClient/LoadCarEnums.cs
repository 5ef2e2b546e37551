namespace Mellatec.Data.SqlClient
{
    /// <summary>
    /// Module and code numbers of the load-car messages (MessageFormats "100.m.c" / "300.m.c").
    /// </summary>
    public enum ResMessage
    {
        XLabel_AbroadStockOutCardRecord = 120,
        Zww_PelbeRexWms = 121,
        HouseException_ArgumentError = 1,
        XLabel_AbroadStockOutCardRecord_AbroadStockOutCard_LoadCar_YunFeiNotReceiv = 2,
        xlabel_qingxian = 3,
        xlabel_ZYD_NOT_C_ERROR = 4,
        XLabel_AbroadStockOutCardRecord_AbroadStockOutCard_NotExit = 5,
        xlabel_AbroadStockOutCard_LoadCar_F = 6
    }

    /// <summary>
    /// AbroadStockOutCardRecords.StatuId of a delivery loading record.
    /// </summary>
    public enum AbroadStockOutCardRecordStatus
    {
        CreateCard = 0,
        AbroadStockOutCard_Generate = 1,
        LoadCarfinish = 2
    }

    /// <summary>
    /// AbroadStockOutCardRecords.CardTypeId of a delivery loading record: 1 by express order, 2 by
    /// picking hand-over (5 and up are transfer cards).
    /// </summary>
    public enum ScanCardType
    {
        UnusualExpressOrder = 1
    }

    public enum AbroadStockOutCardRecordType
    {
        MailingList = 2
    }

    /// <summary>
    /// StockOutCollect2AbroadCardRecords.TypeId; the values of TransferSignEnum.
    /// </summary>
    public enum StockOutCollectTypeEnum
    {
        WuLiuPrintBox = 2,
        ZhuanTrans = 4,
        WuLiuNoTarget = 5
    }

    /// <summary>
    /// TransnationalExpressOrders.StatuId: 8 reached the destination, 9 partly received, 12 loaded
    /// for delivery, 30 finished.
    /// </summary>
    public enum TransnationalExpressOrderStatus
    {
        Reachaddress = 8,
        ReceivePart = 9,
        LoadCart = 12,
        Finish = 30
    }

    public enum ExpressOrderWmsStatusEnum
    {
        LoadPick = 12
    }

    /// <summary>
    /// TransnationalOrderOperationRecords.TypeId.
    /// </summary>
    public enum TransnationalOrderOperationType
    {
        LoadCart = 12,
        首次交接 = 13
    }

    /// <summary>
    /// TransnationalOrder2PickingHandOvers.StatuId (with Mellatec.Api.Domain.TransnationalOrderStatus
    /// and CollectTypes.WmsOrder2PickingHandOverStatus).
    /// </summary>
    public enum PickingHandOverStatus
    {
        AffirmHandover = 4,
        Finished = 5,
        ConfrimException = 6
    }
}
