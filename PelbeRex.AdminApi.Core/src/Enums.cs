namespace PelbeRex.AdminApi.Core
{
    /// <summary>
    /// 后台仓库类型
    /// </summary>
    public enum AdminWarehouseType
    {
        /// <summary>
        /// 国内仓
        /// </summary>
        国内仓 = 1,
        /// <summary>
        /// 海外仓
        /// </summary>
        海外仓 = 2,
        /// <summary>
        /// 代理仓
        /// </summary>
        代理仓 = 3

    }
    /// <summary>
    /// 订单去向发起状态
    /// </summary>
    public enum OrderFormat
    {
        /// <summary>
        /// 仓库采购备货
        /// </summary>
        仓库采购备货 = 670,
        /// <summary>
        /// 大陆仓调配
        /// </summary>
        大陆仓调配 = 671,
        /// <summary>
        /// 已发往海外仓
        /// </summary>
        已发往海外仓 = 102,
        /// <summary>
        /// 海外仓已经收货
        /// </summary>
        海外仓已经收货 = 672,
        /// <summary>
        /// 客户已收货
        /// </summary>
        客户已收货 = 673
    }
}
