/*
 * Confirms the stock-out, or loading, of a transfer record. The class is marked Obsolete with
 * error set and hidden from the API explorer, and its Post is a NonAction, so Web API does not
 * route requests to it. The method verifies the signature and checks the transfer-confirmation
 * right. It then passes the record id, car order number and stock-out time, with the creator
 * details, to AdminManage.TransferConfirmStockOutOn.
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
using System.Web.Http.Description;

namespace PelbeRex.AdminApi.Server.Controllers
{
    /// <summary>
    /// POST接收
    /// </summary>
    [WebApiAuthFilter]
    [Obsolete("废弃", true)]
    [ApiExplorerSettings(IgnoreApi = true)]
    public class TransferConfirmStockOutController : MellatecApiController
    {
        /// <summary>
        /// 已经装车
        /// </summary>
        /// <param name="req">TransferConfirmStockOutRequest</param>
        /// <returns>TransferConfirmStockOutResponse</returns>
        [NonAction]
        public TransferConfirmStockOutResponse Post([FromBody] TransferConfirmStockOutRequest req)
        {
            try
            {
                SignUtils<TransferConfirmStockOutRequest> signUtil = new SignUtils<TransferConfirmStockOutRequest>(req);
                signUtil.VerificationReq(req.Sign);

                MellatecIdentity identity = (MellatecIdentity)HttpContext.Current.User.Identity;
                long CreatedById = identity.Employee.UserId;
                // The creator id and name come from the authenticated employee, not from the
                // request.
                string CreatedByName = identity.Employee.NativeName;

                AdminManage manage = new AdminManage();
                manage.HasRights(identity.Rights, RightIds.TransferConfirmation, req.Language);

                return manage.TransferConfirmStockOutOn(req.RecordId, req.CarOrderNo, req.StockOutOn, CreatedById, CreatedByName, req.Language);
            }
            catch (Exception ex)
            {
                // Any exception raised in the try block is returned as a
                // TransferConfirmStockOutResponse via FollowException.
                return ApiUtils.FollowException<TransferConfirmStockOutResponse>(ex);
            }
        }
    }
}
