/*
 * Returns express company data from AdminManage once the employee's rights have been checked by
 * HasRights, using the value 25 and the request language. The rights check runs first, so if it
 * throws, no company data is read and the catch returns the error through
 * ApiUtils.FollowException.
 */
using System;
using System.Web;
using System.Web.Http;
using PelbeRex.AdminApi.Core;
using Mellatec.Api.Request.Admin;
using Mellatec.Api.Response.Admin;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Security;
using Mellatec.Web.Http;
using Mellatec.Web.Http.Filters;

namespace PelbeRex.AdminApi.Server.Controllers
{
    [WebApiAuthFilter]
    public class GetCompanyController : MellatecApiController
    {
        public GetCompanyResponse Post([FromBody] GetCompanyRequest req)
        {
            try
            {
                MellatecIdentity identity = (MellatecIdentity)HttpContext.Current.User.Identity;
                AdminManage manage = new AdminManage();
                manage.HasRights(identity.Rights, 25, req.Language);
                return manage.GetExpressCompany();
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<GetCompanyResponse>(ex);
            }
        }
    }
}
