/*
 * Lists a customer's past receiver details for local courier shipments, keyed by customer code and
 * language, after checking the request signature.
 */
using System;
using System.Web;
using System.Web.Http;
using PelbeRex.Wms.Services;
using Mellatec.Api.Request.Express;
using Mellatec.Api.Response.Express;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Web.Http;
using Mellatec.Web.Http.Filters;

namespace PelbeRex.AdminApi.Server.Controllers
{
    /// <summary>
    /// 获取客户收件历史信息API接口

    /// </summary>
    [WebApiAuthFilter]
    public class GetCustomerLocalExpressHistoryReceiveInfosController : MellatecApiController
    {
        public GetCustomerExpressHistoryResponse Get([FromUri]GetCustomerExpressHistoryRequest req)
        {
            try
            {
                var signUtil = new SignUtils<GetCustomerExpressHistoryRequest>(req);
                signUtil.VerificationReq(req.Sign);
                // GetCustomerLocalExpressHistoryReceiveInfos is called statically on
                // ExpressService, and its list is wrapped as DetailsList in a new response; no
                // manager instance or caller identity is involved.
                return new GetCustomerExpressHistoryResponse()
                {
                    DetailsList = ExpressService.GetCustomerLocalExpressHistoryReceiveInfos(req.CustomerCode,req.Language)
                };
            }
            catch (Exception ex)
            {
                // Any failure yields a response of the same type.
                return ApiUtils.FollowException<GetCustomerExpressHistoryResponse>(ex);
            }
        }
    }
}
