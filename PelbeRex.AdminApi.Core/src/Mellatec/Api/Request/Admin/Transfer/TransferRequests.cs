/*
 * Request contracts for transfer work: creating from detail ids, moving warehouse, removing
 * details, location exceptions, logistic and merge details, merging, sending goods and releasing.
 * Most calls page with int PageIndex and PageSize and name records by string ids. The merge
 * request nests one MergeModel for each item being merged.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Mellatec.Api.Request.Admin.Transfer
{
    [DataContract]
    public class TransferOfCreatedRequest : MellatecRequest
    {
        /// <summary>
        /// A list of detail id strings; it is null when it is not sent.
        /// </summary>
        [DataMember]
        public List<string> DetailUniqueIdList { get; set; }
    }

    [DataContract]
    public class TransferOfMoveWarehouseRequest : MellatecRequest
    {
        [DataMember]
        public int PageIndex { get; set; }

        [DataMember]
        public int PageSize { get; set; }

        [DataMember]
        public string RecordUniqueId { get; set; }

        [DataMember]
        public string BusinessNo { get; set; }

        [DataMember]
        public string DeviceId { get; set; }

        /// <summary>
        /// TransferType is a non-nullable int, so it defaults to 0.
        /// </summary>
        [DataMember]
        public int TransferType { get; set; }
    }

    [DataContract]
    public class TransferOfDetailRemoveRequest : MellatecRequest
    {
        [DataMember]
        public int PageIndex { get; set; }

        [DataMember]
        public int PageSize { get; set; }

        [DataMember]
        public string BusinessNo { get; set; }

        [DataMember]
        public string RemoveReason { get; set; }

        /// <summary>
        /// A bool that defaults to false when it is not sent.
        /// </summary>
        [DataMember]
        public bool SpecialRight { get; set; }
    }

    [DataContract]
    public class TransferOfLocationExecptionRequest : MellatecRequest
    {
        [DataMember]
        public string RecordUniqueId { get; set; }
    }

    [DataContract]
    public class TransferOfLogisticDetailRequest : MellatecRequest
    {
        [DataMember]
        public int PageIndex { get; set; }

        [DataMember]
        public int PageSize { get; set; }

        [DataMember]
        public string DetailUniqueId { get; set; }
    }

    [DataContract]
    public class TransferOfMergeRequest : MellatecRequest
    {
        [DataMember]
        public string BusinessNo { get; set; }

        /// <summary>
        /// One entry for each item being merged under BusinessNo.
        /// </summary>
        [DataMember]
        public List<MergeModel> MergeModelList { get; set; }

        /// <summary>
        /// Nested type without [DataContract], so a data-contract serializer writes all of its
        /// public read/write properties; outside this class it is named
        /// TransferOfMergeRequest.MergeModel.
        /// </summary>
        public class MergeModel
        {
            public string UniqueId { get; set; }
            public int TargetWarehouseId { get; set; }
            public long StorageId { get; set; }
            /// <summary>
            /// IsShare also appears with StorageId in TransferOfSendGoodRequest.
            /// </summary>
            public bool IsShare { get; set; }
        }
    }

    [DataContract]
    public class TransferOfMergeDetailRequest : MellatecRequest
    {
        [DataMember]
        public int PageIndex { get; set; }

        [DataMember]
        public int PageSize { get; set; }

        [DataMember]
        public string DetailUniqueId { get; set; }
    }

    [DataContract]
    public class TransferOfSendGoodRequest : MellatecRequest
    {
        [DataMember]
        public int PageIndex { get; set; }

        [DataMember]
        public int PageSize { get; set; }

        /// <summary>
        /// StorageId is a long and IsShare a bool that defaults to false.
        /// </summary>
        [DataMember]
        public long StorageId { get; set; }

        [DataMember]
        public bool IsShare { get; set; }

        [DataMember]
        public string BusinessNo { get; set; }
    }

    [DataContract]
    public class TransferOfSendGoodRemoveRequest : MellatecRequest
    {
        [DataMember]
        public string RecordUniqueId { get; set; }
    }

    /// <summary>
    /// A transfer card handed over at the next post office, with the photos taken there.
    /// </summary>
    [DataContract]
    public class TransferOfReleaseRequest : MellatecRequest
    {
        /// <summary>
        /// A string id, like the other RecordUniqueId members; ImageUrlList is null when no photos
        /// are sent.
        /// </summary>
        [DataMember]
        public string RecordUniqueId { get; set; }

        [DataMember]
        public List<string> ImageUrlList { get; set; }
    }
}
