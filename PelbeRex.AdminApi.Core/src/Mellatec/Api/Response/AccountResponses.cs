/*
 * Response contracts built on MellatecResponse: one returns a session key with a BackgroundUser,
 * and the other returns a Version.
 */
using System.Runtime.Serialization;
using Mellatec.Api.Domain;

namespace Mellatec.Api.Response
{
    [DataContract]
    public class UserLoginGetResponse : MellatecResponse
    {
        [DataMember]
        public string SessionKey { get; set; }

        [DataMember]
        public BackgroundUser User { get; set; }
    }

    [DataContract]
    public class VersionGetResponse : MellatecResponse
    {
        [DataMember]
        public Mellatec.Api.Domain.Version Version { get; set; }
    }
}
