/*
 * Base of the response contracts: the error code and messages an answer carries, marked for both
 * data-contract and binary serialization.
 */
using System;
using System.Runtime.Serialization;

namespace Mellatec
{
    [Serializable]
    [DataContract]
    public class MellatecResponse
    {
        [DataMember]
        public string ErrCode { get; set; }

        [DataMember]
        public string ErrMsg { get; set; }

        [DataMember]
        public string Message { get; set; }
    }
}
