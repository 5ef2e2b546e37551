/*
 * Returns the status from AdminManage.GetStatus and turns exceptions into a response through
 * ApiUtils.FollowException. Unlike the other controllers, it derives from the plain ApiController
 * rather than MellatecApiController, yet it still carries WebApiAuthFilter.
 */
using System;
using System.Web.Http;
using PelbeRex.AdminApi.Core;
using Mellatec.Api.Request.Admin;
using Mellatec.Api.Response.Admin;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Web.Http.Filters;

namespace PelbeRex.AdminApi.Server.Controllers
{
    [WebApiAuthFilter]
    public class GetStatusController : ApiController
    {
        public GetStatusResponse Post([FromBody] GetStatusRequest req)
        {
            try
            {
                AdminManage manage = new AdminManage();
                return manage.GetStatus();
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<GetStatusResponse>(ex);
            }
        }
    }
}
