/*
 * Contract for creating an express order with no owner inside the caller's ErpEntities context.
 */
using Mellatec.Data.SqlClient;

namespace Mellatec.Wms.Contracts
{
    public interface IStorageService
    {
        ExpressOrder CreateOwnerlessExpressOrder(ErpEntities db, long companyId, string expressNo, int warehouseId, byte statuId, byte freightModeId, int boxCount, string customerCode, string remark, int packageCount, decimal freightAmount);
    }
}
