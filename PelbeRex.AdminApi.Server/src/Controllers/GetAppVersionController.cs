/*
 * Returns version information for the given id from AdminManage.CheckVersion. On any exception it
 * builds a new VersionGetResponse with the fixed code "500.15.2" and the exception's message,
 * instead of using ApiUtils.FollowException.
 */
using System;
using PelbeRex.AdminApi.Core;
using Mellatec.Api.Response;
using Mellatec.Web.Http;

namespace PelbeRex.AdminApi.Server.Controllers
{
    public class GetAppVersionController : MellatecApiController
    {
        public VersionGetResponse Get(string id)
        {
            try
            {
                AdminManage manage = new AdminManage();
                return manage.CheckVersion(id);
            }
            catch (Exception ex)
            {
                VersionGetResponse response = new VersionGetResponse();
                response.ErrCode = "500.15.2";
                response.ErrMsg = ex.Message;
                return response;
            }
        }
    }
}
