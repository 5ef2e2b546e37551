namespace PelbeRex.AdminApi.Core
{
    /// <summary>
    /// Right ids of the admin modules.
    /// </summary>
    public enum AdminModuleEnum
    {
        中转查询列表 = 47
    }
}
