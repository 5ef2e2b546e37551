/*
 * Quotes a price for a business shipment by checking the request signature and passing the whole
 * request to LocalExpress.GetBusinessExpressPriceV2. Exceptions are turned into a response by
 * ApiUtils.FollowException. The class and its action carry Obsolete attributes whose message
 * points to GetLocalExpressPriceController, so code that references them gets a compiler warning.
 */
using System;
using System.Web.Http;
using PelbeRex.AdminApi.Core;
using Mellatec.Api.Request.Admin;
using Mellatec.Api.Response.Admin;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Web.Http;
using Mellatec.Web.Http.Filters;

namespace PelbeRex.AdminApi.Server.Controllers
{
    [Obsolete("2025-09-08 标记为弃用，改用GetLocalExpressPriceController")]
    [WebApiAuthFilter]
    public class GetBusinessExpressPriceController : MellatecApiController
    {
        [Obsolete("2025-09-08 标记为弃用，改用GetLocalExpressPriceController")]
        public GetBusinessExpressPriceResponse Post([FromBody] GetBusinessExpressPriceRequest req)
        {
            try
            {
                SignUtils<GetBusinessExpressPriceRequest> signUtils = new SignUtils<GetBusinessExpressPriceRequest>(req);
                signUtils.VerificationReq(req.Sign);
                LocalExpress localExpress = new LocalExpress();
                GetBusinessExpressPriceResponse result = localExpress.GetBusinessExpressPriceV2(req);
                return result;
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<GetBusinessExpressPriceResponse>(ex);
            }
        }
    }
}
