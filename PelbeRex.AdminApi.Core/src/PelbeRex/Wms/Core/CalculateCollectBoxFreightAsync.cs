using System.Linq;
using Mellatec.Api.Enums;
using Mellatec.Data.SqlClient;

namespace PelbeRex.Wms.Core
{
    public class CalculateCollectBoxFreightAsync
    {
        /// <summary>
        /// Whether the business (box, order or express line) has a live transfer sign record of
        /// this car type for this target warehouse.
        /// </summary>
        public bool CheckTransferSignRecordByBusinessUniqueId(ErpEntities db, System.Guid businessUniqueId, CardType carType, int targetWarehouseId)
        {
            var carTypeValue = (byte)carType;
            return db.TransferSignRecords.Any(p => !p.DeletionStateCode && p.BusinessUniqueId == businessUniqueId
                && p.CarTypeEnumValue == carTypeValue && p.TargetWarehouseId == targetWarehouseId);
        }
    }
}
