namespace PelbeRex.AdminApi.Core.Dto
{
    public static class CollectTypes
    {
        /// <summary>
        /// TransnationalExpressOrders.StatuId of an order loaded for transfer (TransnationalExpressOrderType.转仓装车).
        /// </summary>
        public enum WmsTransnationalOrderStatus
        {
            LeftWareHouse = 34
        }

        /// <summary>
        /// TransnationalOrder2PickingHandOvers.StatuId of a hand-over loaded on a car.
        /// </summary>
        public enum WmsOrder2PickingHandOverStatus
        {
            LoadPick = 3
        }
    }
}
