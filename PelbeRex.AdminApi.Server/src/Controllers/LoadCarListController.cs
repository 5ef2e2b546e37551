/*
 * Lists loading records by page, warehouse and date range. The caller must pass right code 22. A
 * second check for code 24 supplies the isSuperAdmin flag, which GetLoadCarlist receives along
 * with the caller's user id.
 */
using System;
using PelbeRex.AdminApi.Core;
using Mellatec.Api.Request;
using Mellatec.Api.Request.Admin;
using Mellatec.Api.Response.Admin;
using Mellatec.Security;
using System.Web;
using System.Web.Http;
using Mellatec.Web.Http;
using Mellatec.Web.Http.Filters;
using System.Web.Http.Description;
using Mellatec.Portal.ApiClient.Helpers;

namespace PelbeRex.AdminApi.Server.Controllers
{
    [WebApiAuthFilter]
    [ApiExplorerSettings(IgnoreApi = true)]//废弃
    public class LoadCarListController : MellatecApiController
    {
        /// <summary>
        /// 获取装车列表
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public LoadCarListResponse Post([FromBody] LoadCarListRequest req)
        {
            try
            {
                var signUtil = new SignUtils<LoadCarListRequest>(req);
                signUtil.VerificationReq(req.Sign);
                var identitys = (MellatecIdentity)HttpContext.Current.User.Identity;
                AdminManage manage = new AdminManage();
                // This three-argument form discards its result, so only a throw stops the request.
                manage.HasRights(identitys.Rights, 22, req.Language);
                // The two-argument form returns a bool instead, which is used here as a flag
                // rather than a gate.
                bool isSuperAdmin = manage.HasRights(identitys.Rights, 24);
                return manage.GetLoadCarlist(req.PageSize, req.PageIndex, req.WarehouseId, req.StartDate, req.EndDate, identitys.Employee.UserId, isSuperAdmin);
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<LoadCarListResponse>(ex);
            }

        }
    }
}
