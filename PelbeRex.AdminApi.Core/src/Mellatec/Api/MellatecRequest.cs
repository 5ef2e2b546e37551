/*
 * Base of the admin request contracts: each [DataContract] subclass inherits these five data
 * members, and they are serialized together with the subclass's own members.
 */
using System;
using System.Runtime.Serialization;

namespace Mellatec.Api
{
    /// <summary>
    /// Marked both [Serializable] and [DataContract], so both binary and data-contract serializers
    /// accept it; with [DataContract], only members tagged [DataMember] are written.
    /// </summary>
    [Serializable]
    [DataContract]
    public class MellatecRequest
    {
        [DataMember]
        public string App_Key { get; set; }

        [DataMember]
        public Guid UniqueId { get; set; }

        [DataMember]
        public string Language { get; set; }

        [DataMember]
        public string Sign { get; set; }

        [DataMember]
        public string ApiName { get; set; }
    }
}
