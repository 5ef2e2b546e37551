/*
 * Handles a POST that picks goods for a whole order. After the sign check, the employee's id and
 * NativeName are read and right 18 is checked. AdminManage.PickGoods then runs with only the order
 * number, creator and language. Failures are mapped to a PickGoodsResponse by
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
    /// 分拣拣货
    /// </summary>
    [WebApiAuthFilter]
    public class PickGoodsController : MellatecApiController {
    
        public PickGoodsResponse Post([FromBody] PickGoodsRequest req) {
            try {
                SignUtils<PickGoodsRequest> signUtil = new SignUtils<PickGoodsRequest>(req);

                //检验签名是否有效
                signUtil.VerificationReq(req.Sign);
                MellatecIdentity user = (MellatecIdentity)HttpContext.Current.User.Identity;
                long CreatedById = user.Employee.UserId;
                string CreatedByName = user.Employee.NativeName;
                AdminManage manage = new AdminManage();
                manage.HasRights(user.Rights, 18, req.Language);
                // Unlike the box-serial variant, no box serial is passed, so the order number is
                // the only target.
                return manage.PickGoods(req.OrderNo, CreatedById, CreatedByName, req.Language);
            } catch (Exception ex) {
                return ApiUtils.FollowException<PickGoodsResponse>(ex);
            }
        }

    }
}
