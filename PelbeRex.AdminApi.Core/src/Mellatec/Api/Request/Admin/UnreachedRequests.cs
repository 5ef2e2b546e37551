/*
 * Request contracts for receiving an abroad collect box and confirming a China collect. Both are
 * keyed by a collect serial number. Every other member is nullable except TypeId and the string
 * fields.
 */
using System;
using System.Runtime.Serialization;

namespace Mellatec.Api.Request.Admin
{
    [DataContract]
    public class AdminAbroadCollectBoxReceiveRequest : MellatecRequest
    {
        /// <summary>
        /// RecordId is a string here, while the load requests use Guid?.
        /// </summary>
        [DataMember]
        public string RecordId { get; set; }

        [DataMember]
        public string CollectSerialNo { get; set; }

        /// <summary>
        /// CompanyId is a byte? here, while SignForPackageRequest uses a long.
        /// </summary>
        [DataMember]
        public byte? CompanyId { get; set; }

        /// <summary>
        /// ReceivedOn is a string; Weight and Volume are nullable decimals.
        /// </summary>
        [DataMember]
        public string ReceivedOn { get; set; }

        [DataMember]
        public decimal? Weight { get; set; }

        [DataMember]
        public decimal? Volume { get; set; }
    }

    [DataContract]
    public class ChinaCollectConfirmRequest : MellatecRequest
    {
        [DataMember]
        public string CollectSerialNo { get; set; }

        [DataMember]
        public byte? FreightTypeId { get; set; }

        [DataMember]
        public int TypeId { get; set; }

        /// <summary>
        /// Guid?, so the check id may be left null.
        /// </summary>
        [DataMember]
        public Guid? CheckUniqueId { get; set; }
    }
}
