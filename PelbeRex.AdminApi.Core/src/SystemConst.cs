/*
 * Names warehouse type 2 as Outside.
 */
namespace PelbeRex.AdminApi.Core
{
    public static class SystemConst
    {
        /// <summary>
        /// Passport Warehouses.WarehouseTypeId.
        /// </summary>
        public enum WarehouseType
        {
            Outside = 2
        }
    }
}
