/*
 * Looks up parcels awaiting release by phone number. After the signed query-string request is
 * verified, the employee's working warehouse is converted to a long and passed with the request to
 * LocalExpress.GetReleasePackageByMobile.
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
using Guid = System.Guid;

namespace PelbeRex.AdminApi.Server.Controllers
{
    [WebApiAuthFilter]
    public class ReleasePackageByMobileController : MellatecApiController
    {
        /// <summary>
        /// 根据手机号查询包裹信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public ReleasePackageByMobileResponse Get([FromUri] ReleasePackageByMobileRequest request)
        {
            try
            {
                var signUtil = new SignUtils<ReleasePackageByMobileRequest>(request);
                signUtil.VerificationReq(request.Sign);
                var identitys = (MellatecIdentity)HttpContext.Current.User.Identity;

                // If the warehouse id has no value, its string form is empty, TryParse fails and
                // warehouseId is set to 0 for the lookup.
                long warehouseId;
                long.TryParse(identitys.Employee.WorkingWarehouseId.ToString(), out warehouseId);

                var manage = new LocalExpress();

               return  manage.GetReleasePackageByMobile(warehouseId,request);
            }
            catch (Exception ex)
            {
                // Errors become a ReleasePackageByMobileResponse.
                return ApiUtils.FollowException<ReleasePackageByMobileResponse>(ex);
            }
        }

    }
}
