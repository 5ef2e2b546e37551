/*
 * Handles a POST that signs for a single transport box. After verifying the request signature and
 * checking the bill-enquiry right, it passes the request's box serial number, warehouse and
 * storage to AdminManage.SignForBox, together with the caller's user id and native name.
 */
using System;
using System.Net.Http;
using System.Web;
using System.Web.Http;

using Mellatec.Api.Request.Admin;
using Mellatec.Api.Response.Admin;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Security;
using Mellatec.Web.Http;
using Mellatec.Web.Http.Filters;
using PelbeRex.AdminApi.Core;
using Mellatec.Api;
using System.Net.Http.Formatting;

namespace PelbeRex.AdminApi.Server.Controllers
{
    /// <summary>
    /// POST接收
    /// </summary>
    [WebApiAuthFilter]
    public class SingleBoxSignController : MellatecApiController
    {
        /// <param name="req">AdminTransportBoxRequest</param>
        /// <returns>AdminSingleBoxSignResponse</returns>
        public AdminSingleBoxSignResponse Post([FromBody] AdminTransportBoxRequest req)
        {
            try
            {
                SignUtils<AdminTransportBoxRequest> signUtil = new SignUtils<AdminTransportBoxRequest>(req);
                signUtil.VerificationReq(req.Sign);

                MellatecIdentity identity = (MellatecIdentity)HttpContext.Current.User.Identity;
                long CreatedById = identity.Employee.UserId;
                string CreatedByName = identity.Employee.NativeName;

                AdminManage manage = new AdminManage();
                manage.HasRights(identity.Rights, RightIds.BillEnquiries, req.Language);

                // Here the warehouse is taken from the request as sent, with no override from the
                // employee's working warehouse.
                return manage.SignForBox(req.BoxSerialNo, req.WarehouseId, req.StorageId, CreatedById, CreatedByName, req.Language);
            }
            catch (Exception ex)
            {
                // Any exception raised in the try block is converted into an
                // AdminSingleBoxSignResponse by FollowException.
                return ApiUtils.FollowException<AdminSingleBoxSignResponse>(ex);
            }
        }

    }
}
