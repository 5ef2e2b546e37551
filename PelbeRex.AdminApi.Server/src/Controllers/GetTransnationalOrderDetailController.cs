/*
 * Returns a cross-border order's detail by order number in the requested language, gated by
 * signature verification and right code 16.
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

namespace PelbeRex.AdminApi.Server.Controllers
{
    [WebApiAuthFilter]
    public class GetTransnationalOrderDetailController : MellatecApiController
    {
        public GetTransnationalOrderDetailResponse Post([FromBody] GetTransnationalOrderDetailRequest req)
        {
            try
            {
                var signUtil = new SignUtils<GetTransnationalOrderDetailRequest>(req);
                signUtil.VerificationReq(req.Sign);
                var identitys = (MellatecIdentity)System.Web.HttpContext.Current.User.Identity;
                var userId = identitys.Employee.UserId;
                var manage = new AdminManage();
                // Only a throw from HasRights prevents the lookup, because its return value is
                // discarded; the request language is passed to the check as well.
                manage.HasRights(identitys.Rights, 16, req.Language);
                // The lookup is by order number and language alone, with no user id or warehouse
                // argument.
                return manage.GetTransnationalOrderDetail(req.OrderNo, req.Language);

            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<GetTransnationalOrderDetailResponse>(ex);
            }

        }
    }
}
