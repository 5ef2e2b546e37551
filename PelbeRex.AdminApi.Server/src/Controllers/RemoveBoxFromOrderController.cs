/*
 * Handles a POST that removes a box from an order. It checks the sign, reads the employee's id and
 * NativeName, and checks right id 23. It then calls AdminManage.RemoveBoxFromOrder with the box
 * serial and order number. Exceptions come back as a RemoveBoxFromOrderResponse from
 * ApiUtils.FollowException.
 */
using PelbeRex.AdminApi.Core;
using Mellatec.Api.Request.Admin;
using Mellatec.Api.Response.Admin;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Security;
using Mellatec.Web.Http;
using Mellatec.Web.Http.Filters;
using System;
using System.Web;
using System.Web.Http;

namespace PelbeRex.AdminApi.Server.Controllers {
    /// <summary>
    /// 移除箱子
    /// </summary>
    [WebApiAuthFilter]
    public class RemoveBoxFromOrderController : MellatecApiController {

        public RemoveBoxFromOrderResponse Post([FromBody] RemoveBoxFromOrderRequest req) {
            try {
                SignUtils<RemoveBoxFromOrderRequest> signUtil = new SignUtils<RemoveBoxFromOrderRequest>(req);

                //检验签名是否有效
                signUtil.VerificationReq(req.Sign);
                MellatecIdentity user = (MellatecIdentity)HttpContext.Current.User.Identity;
                long CreatedById = user.Employee.UserId;
                string CreatedByName = user.Employee.NativeName;
                AdminManage manage = new AdminManage();
                manage.HasRights(user.Rights, 23, req.Language);
                // Arguments go box serial first, then order number, the same order as
                // PickGoodsByBoxSerail.
                return manage.RemoveBoxFromOrder(req.BoxSerialNo, req.OrderNo, CreatedById, CreatedByName, req.Language);
            } catch (Exception ex) {
                return ApiUtils.FollowException<RemoveBoxFromOrderResponse>(ex);
            }
        }

    }
}
