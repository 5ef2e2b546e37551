/*
 * Records who signed an express number, for which warehouse and company, and when.
 */
using System;

namespace Mellatec.Api.Domain.Express
{
    public class SignPackageRecord
    {
        public int WarehouseId { get; set; }
        public long CompanyId { get; set; }
        public string ExpressNo { get; set; }
        public long UserId { get; set; }
        public string UserName { get; set; }
        public DateTime OperationTime { get; set; }
    }
}
