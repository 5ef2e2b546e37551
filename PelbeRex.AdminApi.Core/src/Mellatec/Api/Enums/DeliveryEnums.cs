namespace Mellatec.Api.Enums
{
    /// <summary>
    /// TransnationalExpressOrders.StatuId and TransnationalOrderOperationRecords.TypeId share one
    /// value table: 1 created, 8 reached the destination, 9 partly received, 10 waiting for pick,
    /// 11 picked, 12 loaded (waiting for delivery), 13 dispatched, 14 signed into a cabinet,
    /// 15 arrived at a cabinet, 20 backtracking, 21 failed to deliver (back to the warehouse),
    /// 22 sending, 23 picked up by the customer, 30 finished, 31 signed in, 34 left the warehouse
    /// for transfer, 36 transfer finished.
    /// </summary>
    public enum ExpressOrderStatusEnum
    {
        WaitDelivery = 12,
        AlreadyDispatched = 13,
        AlreadySign = 14,
        AlreadyArrived = 15,
        BacktrackingOrder = 20
    }

    public enum TransnationalExpressOrderStatu
    {
        Loaded = 12,
        FailedToPickUp = 21,
        Sending = 22,
        HasBeenPickUp = 23
    }

    /// <summary>
    /// TransnationalExpressOrders.PickUpTypeId.
    /// </summary>
    public enum PickUpEnum
    {
        HomePickUp = 1,
        CabinetPickUp = 2
    }

    public enum PickUpType
    {
        SelfPickUp = 3
    }

    public enum TransnationalOrderPickUpType
    {
        PersonalPickUp = 3
    }

    public enum CatalogType
    {
        TransnationalOrderPics = 1
    }

    /// <summary>
    /// Module numbers of coded messages (MessageFormats "300.m.c").
    /// </summary>
    public enum Modules
    {
        Console = 150,
        TransportationMgt = 253
    }

    public enum ConsoleCode
    {
        CodeWhenNotExist = 1
    }

    public enum TransportationCode
    {
        OrderNotFoundWhentakingGoodsbyboxSerialn = 1,
        CanNotFindBoxByBoxSerialWhentakingGoodsByBoxSerialNo = 2,
        CanNotFindBoxInTransnationOrderByBoxSerialNoWhentakingGoodsByBoxSerialNo = 3,
        TaskWhentakingGoodsByBoxSerialNoOperationFailed = 4
    }

    public static class ModuleTypes
    {
        public enum OpenAdminBLL
        {
            ShipOut = 254
        }
    }
}
