/*
 * Reads the storage areas of one warehouse through ErpEntities, and the warehouses a user may work
 * in through a stored procedure. Each method wraps its list in an admin response object.
 */
using System.Data.SqlClient;
using System.Linq;
using Mellatec.Api.Response.Admin;
using Mellatec.Data.SqlClient;
using Warehouse = Mellatec.Api.Domain.Warehouse;

namespace PelbeRex.AdminApi.Core
{
    public partial class AdminManage
    {
        /// <summary>
        /// The storage areas of a warehouse.
        /// </summary>
        public AdminWarehouseStorageResponse GetStorageListByWareHouseId(int warehouseId, string language)
        {
            // The context is disposed when this block ends, so ToList must run inside it to load
            // the rows first.
            using (var ctx = new ErpEntities())
            {
                // Storages are ordered by StorageCode, and the language argument is not used.
                return new AdminWarehouseStorageResponse
                {
                    StorageList = ctx.Storages.Where(p => p.WarehouseId == warehouseId).OrderBy(p => p.StorageCode).ToList()
                };
            }
        }

        /// <summary>
        /// Every warehouse the user may work in, of any type.
        /// </summary>
        public AdminUserWarehouseResponse GetWorkWarehouseByUserId(long userId)
        {
            // Rows from dbo.GetAdminUserWarehouse on EShopOMSSQL are mapped to the
            // Mellatec.Api.Domain Warehouse type through the alias above.
            return new AdminUserWarehouseResponse
            {
                WarehouseList = DB.GetData(DB.DataBase.EShopOMSSQL, "dbo.GetAdminUserWarehouse", new SqlParameter("@UserId", userId)).ToList<Warehouse>()
            };
        }
    }
}
