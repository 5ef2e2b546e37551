/*
 * Looks up warehouses by id and returns each one's names, telephone, addresses and coordinates,
 * with the coordinates as text. The result is built in full before the task is handed back, so the
 * returned task is already complete when the method returns.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Mellatec.Data.SqlClient;

namespace PelbeRex.Wms.Services
{
    public partial class ExpressService
    {
        /// <summary>
        /// Names, telephone, addresses and position of the given warehouses.
        /// </summary>
        public Task<IEnumerable<WarehouseSiteInfo>> GetWarehouseTypeId(List<int> warehouseIds)
        {
            using (var db = new ErpEntities())
            {
                // ToList runs the query before the projection, so the culture-formatted ToString
                // runs in memory rather than in the database. An empty id list gives an empty
                // result. A missing coordinate becomes "0", and a value of 11.55 reads "11,55"
                // under a culture that uses a decimal comma.
                IEnumerable<WarehouseSiteInfo> sites = db.Warehouses.Where(p => warehouseIds.Contains(p.WarehouseId)).ToList().Select(p => new WarehouseSiteInfo
                {
                    WareHouseName = p.WareHouseName,
                    WarehouseEnName = p.WarehouseEnName,
                    WarehouseKhName = p.WarehouseKhName,
                    Tel = p.Tel,
                    Address = p.Address,
                    EnAddress = p.EnAddress,
                    KhAddress = p.KhAddress,
                    LatSize = (p.LatSize ?? 0).ToString(CultureInfo.CurrentCulture),
                    LngSize = (p.LngSize ?? 0).ToString(CultureInfo.CurrentCulture)
                }).ToList();
                // The list is already materialized here, so the sites stay usable after the
                // context is disposed.
                return Task.FromResult(sites);
            }
        }
    }

    public class WarehouseSiteInfo
    {
        public string WareHouseName { get; set; }
        public string WarehouseEnName { get; set; }
        public string WarehouseKhName { get; set; }
        public string Tel { get; set; }
        public string Address { get; set; }
        public string EnAddress { get; set; }
        public string KhAddress { get; set; }
        public string LatSize { get; set; }
        public string LngSize { get; set; }
    }
}
