/*
 * Tool response contracts: the check and login answers return a computer id and a user id on top
 * of the base error fields, and the upload answer returns only those fields.
 */
using System;
using System.Runtime.Serialization;

namespace Mellatec.Api.Response.Tools
{
    [DataContract]
    public class CheckComputerResponse : MellatecResponse
    {
        [DataMember]
        public Guid ComputerID { get; set; }

        [DataMember]
        public long UserID { get; set; }
    }

    [DataContract]
    public class ToolsLoginResponse : MellatecResponse
    {
        [DataMember]
        public Guid ComputerID { get; set; }

        [DataMember]
        public long UserID { get; set; }
    }

    [DataContract]
    public class UploadInfoResponse : MellatecResponse
    {
    }
}
