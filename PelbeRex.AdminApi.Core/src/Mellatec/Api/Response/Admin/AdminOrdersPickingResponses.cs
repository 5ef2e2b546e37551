/*
 * Response contracts for scanning a collection serial number during picking and for signing off a
 * single box. Both derive from MellatecResponse, and only the members marked DataMember go into
 * the serialized payload.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Mellatec.Api.Response.Admin
{
    [DataContract]
    public class ScanCollectSerialNoResponse : MellatecResponse
    {
        [DataMember]
        public string CollectSerialNo { get; set; }

        [DataMember]
        public int WarehouseId { get; set; }

        [DataMember]
        public byte InStockStatusId { get; set; }

        [DataMember]
        public int TotalPcs { get; set; }

        [DataMember]
        public decimal? TotalWeight { get; set; }

        [DataMember]
        public List<string> BoxList { get; set; }
    }

    [DataContract]
    public class AdminSingleBoxSignResponse : MellatecResponse
    {
    }
}
