namespace PelbeRex.AdminApi.Core
{
    /// <summary>
    /// Admin modules, each guarded by the right of the same id.
    /// </summary>
    public enum AdminModuleEnum
    {
        工作仓 = 60,
        我的集包袋 = 61,
        待签收包裹 = 62,
        待签收包裹详情 = 63,
        包裹签收 = 64
    }

    /// <summary>
    /// How a box's freight is calculated (StockOutBoxes.CalculateFreightTypeId).
    /// </summary>
    public enum EnumBoxFreightType
    {
        Logistics = 1,
        CIF = 2,
        Amount = 3,
        CombineCIF = 10,
        CombineAmount = 20,
        CustomsDeclaration = 30
    }

    /// <summary>
    /// How a box travels abroad (StockOutBoxes.TranationalFreightTypeId).
    /// </summary>
    public enum ETransnationalFreightType
    {
        LargeKargo = 1,
        SpecialLine = 2
    }
}
