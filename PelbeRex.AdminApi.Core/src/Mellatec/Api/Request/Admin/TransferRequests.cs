/*
 * A single transfer list query: int paging, optional source and target warehouses and status, a
 * date type with a string date range, and seven optional string number filters.
 */
using System.Runtime.Serialization;

namespace Mellatec.Api.Request.Admin
{
    [DataContract]
    public class TransferOfQueryListRequest : MellatecRequest
    {
        [DataMember]
        public int PageIndex { get; set; }

        [DataMember]
        public int PageSize { get; set; }

        /// <summary>
        /// Both warehouse ids and Status are nullable, so each filter can be left null, while
        /// TransferDateType is an int that defaults to 0.
        /// </summary>
        [DataMember]
        public int? WarehouseId { get; set; }

        [DataMember]
        public int? TargetWarehouseId { get; set; }

        [DataMember]
        public int TransferDateType { get; set; }

        [DataMember]
        public string StartDate { get; set; }

        [DataMember]
        public string EndDate { get; set; }

        [DataMember]
        public int? Status { get; set; }

        /// <summary>
        /// Each of the seven number filters from here down is a string that is null when it is not
        /// sent.
        /// </summary>
        [DataMember]
        public string OrderNo { get; set; }

        [DataMember]
        public string CollectNo { get; set; }

        [DataMember]
        public string BoxNo { get; set; }

        [DataMember]
        public string ExOrderNo { get; set; }

        [DataMember]
        public string CollectBoxNo { get; set; }

        [DataMember]
        public string LocalNo { get; set; }

        [DataMember]
        public string MergeNo { get; set; }
    }
}
