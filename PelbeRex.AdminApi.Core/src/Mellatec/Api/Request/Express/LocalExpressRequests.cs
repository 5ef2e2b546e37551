/*
 * A single request that sends a customer code along with the inherited MellatecRequest members.
 */
using System.Runtime.Serialization;

namespace Mellatec.Api.Request.Express
{
    [DataContract]
    public class GetCustomerExpressHistoryRequest : MellatecRequest
    {
        [DataMember]
        public string CustomerCode { get; set; }
    }
}
