/*
 * Pages through cross-border orders awaiting handling for the signed-in user. Because the
 * parameters arrive as separate query values, the action rebuilds a
 * GetWaitTransnationalOrderListRequest from them so that SignUtils can verify the sign value
 * against it. It then passes the user id, paging values, the caller's rights and right code 12 to
 * AdminManage.
 */
using System;
using System.Web.Http;
using Mellatec.Api.Request;
using Mellatec.Api.Request.Admin;
using Mellatec.Api.Response.Admin;
using Mellatec.Security;
using Mellatec.Web.Http;
using Mellatec.Web.Http.Filters;
using PelbeRex.AdminApi.Core;
using Mellatec.Api.Response;
using Mellatec.Portal.ApiClient.Helpers;
using System.Web;
using Guid = System.Guid;

namespace PelbeRex.AdminApi.Server.Controllers
{
    [WebApiAuthFilter]
    public class GetWaitTransnationalOrderListController : MellatecApiController
    {
        public GetWaitTransnationalOrderListResponse Get(string app_key, string uniqueid, string language, string sign, int pageSize, int pageIndex)
        {
            try
            {
                var req = new GetWaitTransnationalOrderListRequest();
                req.App_Key = app_key;
                req.PageSize = pageSize;
                req.PageIndex = pageIndex;
                // Guid.Parse throws on a null or malformed uniqueid, and the catch turns that into
                // an error response before any signature check runs.
                req.UniqueId = Guid.Parse(uniqueid);
                req.Language = language;
                var signUtil = new SignUtils<GetWaitTransnationalOrderListRequest>(req);
                signUtil.VerificationReq(sign);
                var identitys = (MellatecIdentity)System.Web.HttpContext.Current.User.Identity;
                var userId = identitys.Employee.UserId;
                var manage = new AdminManage();
                return manage.GetWaitTransnationalOrderList(userId, req.PageSize, req.PageIndex, identitys.Rights, 12);
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<GetWaitTransnationalOrderListResponse>(ex);
            }

        }
    }
}
