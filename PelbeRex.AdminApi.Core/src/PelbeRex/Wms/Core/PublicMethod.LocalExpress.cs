using Mellatec.Data.SqlClient;

namespace PelbeRex.Wms.Core
{
    public partial class PublicMethod
    {
        /// <summary>
        /// A new express number: the prefix, the warehouse and the next number of the day.
        /// </summary>
        public static string GetExpressPackageOrderNo(int warehouseId, string prefix)
        {
            return prefix + warehouseId.ToString("D3") + DB.GetSequenceNo<string>("BusinessExpresses", "ExpressNo");
        }
    }
}
