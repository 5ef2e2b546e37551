/*
 * Quotes the freight amount for a same-city shipment: the signed request body is verified and then
 * passed whole to LocalExpress.GetLocalExpressFreightAmount, whose response is returned directly.
 */
using System;
using System.Web;
using System.Web.Http;
using PelbeRex.AdminApi.Core;
using Mellatec.Api.Request.Admin;
using Mellatec.Api.Response;
using Mellatec.Api.Response.Admin;
using Mellatec.Api.Response.Express;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Web.Http;
using Mellatec.Web.Http.Filters;

namespace PelbeRex.AdminApi.Server.Controllers
{
    /// <summary>
    /// 获取同城寄件价格

    /// </summary>
    [WebApiAuthFilter]
    public class GetLocalExpressPriceController: MellatecApiController
    {
        /// <summary>
        /// 获取同城寄件价格
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public GetLocalExpressPriceResponse Post([FromBody]GetLocalExpressPriceRequest req)
        {
            try
            {
                var signUtil = new SignUtils<GetLocalExpressPriceRequest>(req);
                signUtil.VerificationReq(req.Sign);
                // The quote does not depend on who is signed in, because no identity or warehouse
                // is read before this call.
                var manage = new LocalExpress();
                return manage.GetLocalExpressFreightAmount(req);
            }
            catch (Exception ex)
            {
                // Errors come back as a GetLocalExpressPriceResponse.
                return ApiUtils.FollowException<GetLocalExpressPriceResponse>(ex);
            }
        }
    }

}
