/*
 * Releases a parcel for the employee's working warehouse: the signed body is verified, the
 * warehouse id is converted to a long, and LocalExpress.ReleasePackage is called with it and the
 * request.
 */
using System;
using System.Web;
using System.Web.Http;
using PelbeRex.AdminApi.Core;
using Mellatec.Api.Request.Admin;
using Mellatec.Api.Response.Express;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Security;
using Mellatec.Web.Http;
using Mellatec.Web.Http.Filters;
using Guid = System.Guid;

namespace PelbeRex.AdminApi.Server.Controllers
{
    [WebApiAuthFilter]
    public class ReleasePackageController : MellatecApiController
    {

        /// <summary>
        /// 释放包裹
        /// </summary>
        /// <param name="request"></param>
        public NullResponse Post([FromBody] ReleasePackageRequest request)
        {
            try
            {
                var signUtil = new SignUtils<ReleasePackageRequest>(request);
                signUtil.VerificationReq(request.Sign);
                var identitys = (MellatecIdentity)HttpContext.Current.User.Identity;

                // TryParse sets warehouseId to 0 when the nullable id has no value, so the release
                // runs against warehouse 0 rather than failing here.
                long warehouseId;
                long.TryParse(identitys.Employee.WorkingWarehouseId.ToString(),out warehouseId);

                var manage = new LocalExpress();
                manage.ReleasePackage(warehouseId,request);
                // Nothing from ReleasePackage is used here, so success is reported as an empty
                // NullResponse.
                return new NullResponse();
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<NullResponse>(ex);
            }
        }
    }
}
