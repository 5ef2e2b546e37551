using System.Linq;
using Mellatec.Data.SqlClient;

namespace PelbeRex.Wms.Core
{
    /// <summary>
    /// Warehouse facts the transfer and load-car rules ask for, read from the ERP Warehouses.
    /// </summary>
    public partial class PublicMethod
    {
        /// <summary>
        /// The warehouse printed on labels, with its type, website and default route; an empty
        /// warehouse when the id is unknown.
        /// </summary>
        public Mellatec.Api.Domain.Warehouse GetPrintWarehouseNameNew(int warehouseId)
        {
            using (var db = new ErpEntities())
            {
                return db.Warehouses.Where(p => p.WarehouseId == warehouseId).ToList().Select(p => new Mellatec.Api.Domain.Warehouse
                {
                    WarehouseId = p.WarehouseId,
                    WarehouseName = p.WareHouseName,
                    WarehouseEnName = p.WarehouseEnName,
                    WarehouseTypeId = p.WarehouseTypeId ?? 0,
                    WebsiteId = p.WebsiteId,
                    RouteId = p.RouteId
                }).FirstOrDefault() ?? new Mellatec.Api.Domain.Warehouse();
            }
        }

        public bool IsOtherAgentWarehouse(int warehouseId)
        {
            using (var db = new ErpEntities())
            {
                return db.Warehouses.Any(p => p.WarehouseId == warehouseId && p.IsAgent);
            }
        }

        public bool IsJinBianAgentWarehouse(int warehouseId)
        {
            using (var db = new ErpEntities())
            {
                return db.Warehouses.Any(p => p.WarehouseId == warehouseId && p.IsAgent && p.IsJinBian);
            }
        }
    }
}
