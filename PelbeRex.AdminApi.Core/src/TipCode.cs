namespace PelbeRex.AdminApi.Core
{
    /// <summary>
    /// 编号说明
    /// </summary>
    public enum TipCode
    {
        /// <summary>
        /// 扫描成功
        /// </summary>
        扫描成功 = 1,
        /// <summary>
        /// 重复扫描
        /// </summary>
        重复扫描 = 2,
        /// <summary>
        /// 扫描失败
        /// </summary>
        扫描失败 = 3
    }
}
