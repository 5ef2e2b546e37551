/*
 * Serves payment parameters for a courier shipment over GET. The request is bound from the query
 * string, its signature is checked with SignUtils, and LocalExpress.GetPaymenyInfo builds the
 * ExpressPaymentResponse returned to the caller.
 */
using System;
using System.Web;
using System.Web.Http;
using PelbeRex.AdminApi.Core;
using Mellatec.Api.Request.Admin;
using Mellatec.Api.Response.Admin;
using Mellatec.Api.Response.Express;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Web.Http;
using Mellatec.Web.Http.Filters;

namespace PelbeRex.AdminApi.Server.Controllers
{
    [WebApiAuthFilter]

    /// <summary>
    /// 仓储pc 访问接口
    /// </summary>
    public class ExpressPaymentHubController : MellatecApiController
    {

        /// <summary>
        /// 获取支付参数      
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public ExpressPaymentResponse Get([FromUri]ExpressPaymentRequest req)
        {
            try
            {
                var signUtil = new SignUtils<ExpressPaymentRequest>(req);
                signUtil.VerificationReq(req.Sign);
                // No caller identity is read here, so the result depends only on the request
                // fields.
                var manage = new LocalExpress();
                var result = manage.GetPaymenyInfo(req);
                return result;

            }
            catch (Exception ex)
            {
                // Errors are returned as an ExpressPaymentResponse so that the action's return
                // type holds.
                return ApiUtils.FollowException<ExpressPaymentResponse>(ex);
            }
        }

    }

}
