/*
 * A back-office user, marked for both [Serializable] and data contract serialization. Every
 * property is a DataMember. The working warehouse id and warehouse type are null when none is set.
 */
using System;
using System.Runtime.Serialization;

namespace Mellatec.Api.Domain
{
    [Serializable]
    [DataContract]
    public class BackgroundUser
    {
        [DataMember]
        public long UserId { get; set; }

        [DataMember]
        public string NativeName { get; set; }

        [DataMember]
        public string Username { get; set; }

        [DataMember]
        public int? WorkingWarehouseId { get; set; }

        [DataMember]
        public byte? WarehouseTypeId { get; set; }

        [DataMember]
        public string Culture { get; set; }

        [DataMember]
        public string Language { get; set; }
    }
}
