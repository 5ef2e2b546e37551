namespace PelbeRex.AdminApi.Core
{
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
