/*
 * Loads transfer records onto a car and fetches load details. The class is obsolete as an error
 * and hidden from the API explorer, and both Post and Get carry NonAction, so Web API routes
 * neither. Post verifies the signature and checks the transfer-confirmation right before calling
 * AdminManage.LoadCarByTran. Get checks the Transfered right and parses the record id before
 * calling AdminManage.GetTransferLoadCarDetails.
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
    [System.Web.Http.Description.ApiExplorerSettings(IgnoreApi = true)]
    public class TransferLoadController : MellatecApiController
    {
        /// <summary>
        /// 执行装车
        /// </summary>
        /// <param name="req">TranferLoadRequest</param>
        /// <returns>TransferLoadDetailResponse</returns>
        [NonAction]
        public TransferLoadDetailResponse Post([FromBody] TranferLoadRequest req)
        {
            try
            {
                SignUtils<TranferLoadRequest> signUtil = new SignUtils<TranferLoadRequest>(req);
                signUtil.VerificationReq(req.Sign);

                MellatecIdentity identity = (MellatecIdentity)HttpContext.Current.User.Identity;
                long CreatedById = identity.Employee.UserId;
                string CreatedByName = identity.Employee.NativeName;

                AdminManage manage = new AdminManage();
                // A null warehouse type on the employee falls back to
                // SystemConst.WarehouseType.Outside, cast to byte.
                byte WarehouseTypeId = identity.Employee.WarehouseTypeId != null ? (byte)identity.Employee.WarehouseTypeId : (byte)SystemConst.WarehouseType.Outside;
                manage.HasRights(identity.Rights, RightIds.TransferConfirmation, req.Language);

                return manage.LoadCarByTran(req.OrderNo, WarehouseTypeId, req.RecordId, req.StorageId, CreatedById, CreatedByName, req.Language);
            }
            catch (Exception ex)
            {
                // Any exception from signature verification, the rights check or LoadCarByTran is
                // returned through FollowException.
                return ApiUtils.FollowException<TransferLoadDetailResponse>(ex);
            }
        }

        /// <summary>
        ///获取转运详情
        /// </summary>
        /// <returns></returns>
        [NonAction]
        public TransferLoadDetailResponse Get(string app_key, string language, string sign, string uniqueid, string record_id)
        {
            try
            {
                MellatecIdentity identity = (MellatecIdentity)HttpContext.Current.User.Identity;
                long CreatedById = identity.Employee.UserId;
                string CreatedByName = identity.Employee.NativeName;

                AdminManage manage = new AdminManage();
                manage.HasRights(identity.Rights, RightIds.Transfered, language);

                // Guid.Parse throws on a null or malformed record_id; the exception is caught
                // below and returned as a TransferLoadDetailResponse.
                Guid RecordId = Guid.Parse(record_id);
                return manage.GetTransferLoadCarDetails(RecordId, language);
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<TransferLoadDetailResponse>(ex);
            }
        }
    }
}
