namespace PelbeRex.AdminApi.Core
{
    /// <summary>
    /// Parcel statuses the piece label sets.
    /// </summary>
    public enum OperState_Status_Enum
    {
        halfWaybillPrinting = 16
    }
}
