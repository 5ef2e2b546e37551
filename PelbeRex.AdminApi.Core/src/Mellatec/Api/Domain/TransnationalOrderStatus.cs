namespace Mellatec.Api.Domain
{
    /// <summary>
    /// TransnationalOrder2PickingHandOvers.StatuId while picking: 1 picking, 2 picked.
    /// </summary>
    public enum TransnationalOrderStatus
    {
        Picking = 1,
        PickingFinish = 2
    }
}
