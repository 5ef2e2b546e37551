using System.Runtime.Serialization;

namespace Mellatec.Api.Request.Admin
{
    [DataContract]
    public class SetAdminUserLanguageRequest : MellatecRequest
    {
        [DataMember]
        public string SetLanguage { get; set; }
    }
}
