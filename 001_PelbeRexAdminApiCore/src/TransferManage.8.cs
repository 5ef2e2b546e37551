namespace PelbeRex.AdminApi.Core
{
    public partial class TransferManage
    {
    }
}
