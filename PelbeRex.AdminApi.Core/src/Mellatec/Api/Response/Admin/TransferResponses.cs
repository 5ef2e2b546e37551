/*
 * Response contracts for querying transfers and for merge details. Alongside its rows, the query
 * list also sends status and date-type option lists built from CommonKeyValueWithSelected<int>.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Mellatec.Api.Domain.Common;

namespace Mellatec.Api.Response.Admin
{
    [DataContract]
    public class TransferOfQueryListResponse : MellatecResponse
    {
        [DataMember]
        public int Count { get; set; }

        [DataMember]
        public List<DetailList> DetailsList { get; set; }

        /// <summary>
        /// Option lists keyed by int, each entry carrying the selected flag of
        /// CommonKeyValueWithSelected. Nothing here ensures that exactly one entry is selected.
        /// </summary>
        [DataMember]
        public List<CommonKeyValueWithSelected<int>> StatusList { get; set; }

        [DataMember]
        public List<CommonKeyValueWithSelected<int>> DateTypeList { get; set; }

        /// <summary>
        /// This is also the row type that LoadCarOfDetailResponse lists in the Transfer namespace.
        /// </summary>
        public class DetailList
        {
            public Guid UniqueId { get; set; }
            public string TransferNo { get; set; }
            public string WareHouseName { get; set; }
            public string TargetWarehouseName { get; set; }
            public string OperationName { get; set; }
            public DateTime OperationTime { get; set; }
            public int StatuId { get; set; }
            public string StatuName { get; set; }
        }
    }

    [DataContract]
    public class TransferOfMergeDetailResponse : MellatecResponse
    {
        [DataMember]
        public int Count { get; set; }

        [DataMember]
        public List<DetailList> DetailsList { get; set; }

        /// <summary>
        /// Has no status fields, unlike the query-list row.
        /// </summary>
        public class DetailList
        {
            public Guid UniqueId { get; set; }
            public string BusinessNo { get; set; }
            public string BusinessTypeName { get; set; }
            public string WareHouseName { get; set; }
            public string OperationName { get; set; }
            public DateTime OperationTime { get; set; }
        }
    }
}
