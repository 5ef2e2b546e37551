/*
 * Handles a POST that records the signing of an express package. The request signature is verified
 * first. The caller's identity, taken from the current HTTP context, then supplies the creator id,
 * native name and rights. AdminManage checks the express-inquiry right before SignExpressNoRecord
 * runs. Any exception raised along the way is turned into a typed response by
 * ApiUtils.FollowException instead of escaping.
 */
using System;
using System.Net.Http;
using System.Web;
using System.Web.Http;

using Mellatec.Api.Request.Admin;
using Mellatec.Api.Response.Admin;
using Mellatec.Portal.ApiClient.Helpers;
using PelbeRex.AdminApi.Core;
using Mellatec.Security;
using Mellatec.Web.Http;
using Mellatec.Web.Http.Filters;
using Mellatec.Api;

namespace PelbeRex.AdminApi.Server.Controllers
{
    /// <summary>
    /// POST接收
    /// </summary>
    [WebApiAuthFilter]
    public class SignForPackageController : MellatecApiController
    {
        /// <param name="req">SignForPackageRequest</param>
        /// <returns>SignForPackageResponse</returns>
        public SignForPackageResponse Post([FromBody]SignForPackageRequest req)
        {
            try
            {
                SignUtils<SignForPackageRequest> signUtil = new SignUtils<SignForPackageRequest>(req);
                signUtil.VerificationReq(req.Sign);
                MellatecIdentity identity = (MellatecIdentity)HttpContext.Current.User.Identity;
                long CreatedById = identity.Employee.UserId;
                string CreatedByName = identity.Employee.NativeName;

                AdminManage manage = new AdminManage();
                manage.HasRights(identity.Rights, RightIds.ExpressInquiries, req.Language);

                int warehouseId = req.WarehouseId;
                // The employee's working warehouse overrides the request's warehouse when it is
                // set and non-zero: a request for 5 with working warehouse 12 signs under 12,
                // while a null or 0 working warehouse keeps 5.
                if (identity.Employee.WorkingWarehouseId.HasValue && identity.Employee.WorkingWarehouseId != 0)
                {
                    warehouseId = identity.Employee.WorkingWarehouseId.Value;
                }

                return manage.SignExpressNoRecord(req.CompanyId, req.ExpressNo, warehouseId, req.Language, CreatedById, CreatedByName);
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<SignForPackageResponse>(ex);
            }
        }


    }
}
