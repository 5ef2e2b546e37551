namespace PelbeRex.AdminApi.Core
{
    /// <summary>
    /// Right ids of the admin modules.
    /// </summary>
    public enum AdminModuleEnum
    {
        中转查询列表 = 47,
        工作仓 = 60,
        我的集包袋 = 61,
        待签收包裹 = 62,
        待签收包裹详情 = 63,
        包裹签收 = 64
    }
}
