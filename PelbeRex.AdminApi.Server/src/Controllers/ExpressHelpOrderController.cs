/*
 * Accepts a signed plan-execution request for inbound courier orders, verifies the signature, and
 * passes the request with the caller's native name and user id to
 * LocalExpress.OperLocalExpressOrder.
 */
using System;
using System.Web;
using System.Web.Http;
using PelbeRex.AdminApi.Core;
using Mellatec;
using Mellatec.Api.Request.Admin;
using Mellatec.Api.Response;
using Mellatec.Api.Response.Express;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Security;
using Mellatec.Web.Http;
using Mellatec.Web.Http.Filters;

namespace PelbeRex.AdminApi.Server.Controllers
{
    /// <summary>
    /// PC 计划中心
    /// </summary>
    [WebApiAuthFilter]
    public class ExpressHelpOrderController : MellatecApiController
    {
        /// <summary>
        /// 计划执行 入库
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public MellatecResponse Post([FromBody]ExpressCofirmRequest req)
        {
            try
            {
                var signUtil = new SignUtils<ExpressCofirmRequest>(req);
                signUtil.VerificationReq(req.Sign);
                var identitys = (MellatecIdentity)HttpContext.Current.User.Identity;
                // Unlike ExpressConfirmController, this action leaves the request's WarehouseId as
                // the client sent it and does not overwrite it with the employee's working
                // warehouse.
                var manage = new LocalExpress();
                return manage.OperLocalExpressOrder(req, identitys.Employee.NativeName, identitys.Employee.UserId);
            }
            catch (Exception ex)
            {
                // Failures become a NullResponse through FollowException.
                return ApiUtils.FollowException<NullResponse>(ex);
            }
        }

    }

}
