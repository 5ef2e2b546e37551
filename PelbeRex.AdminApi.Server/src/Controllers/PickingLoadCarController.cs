/*
 * Handles a POST that loads a picking order onto a vehicle. The sign is checked, and the
 * employee's id and NativeName are taken from the current identity. Right id 17 is then checked,
 * and AdminManage.LoadCarByPickOrder receives the order number and record id. Exceptions return a
 * LoadCarResponse through ApiUtils.FollowException.
 */
using PelbeRex.AdminApi.Core;
using Mellatec.Api.Request.Admin;
using Mellatec.Api.Response.Admin;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Web.Http;
using Mellatec.Web.Http.Filters;
using System;
using System.Web;
using System.Web.Http;
using Mellatec.Security;

namespace PelbeRex.AdminApi.Server.Controllers {
    /// <summary>
    /// 分拣装车接口
    /// </summary>
    [WebApiAuthFilter]
    public class PickingLoadCarController : MellatecApiController {

        public LoadCarResponse Post([FromBody] LoadCarByPickingRequest req) {
            try {
                SignUtils<LoadCarByPickingRequest> signUtil = new SignUtils<LoadCarByPickingRequest>(req);

                //检验签名是否有效
                signUtil.VerificationReq(req.Sign);
                MellatecIdentity user = (MellatecIdentity)HttpContext.Current.User.Identity;
                long CreatedById = user.Employee.UserId;
                string CreatedByName = user.Employee.NativeName;
                AdminManage manage = new AdminManage();
                manage.HasRights(user.Rights, 17, req.Language); //装车点击装车
                // OrderNo and RecordId are both passed straight from the request body, together
                // with the creator and language.
                return manage.LoadCarByPickOrder(req.OrderNo, req.RecordId, CreatedById, CreatedByName, req.Language);

            } catch (Exception ex) {
                return ApiUtils.FollowException<LoadCarResponse>(ex);

            }
        }
    }
}
