/*
 * Lists transfer load records page by page. The class is obsolete as an error and hidden from the
 * API explorer, and its Post is a NonAction, so it is not routed. The method verifies the
 * signature and checks the view right, then asks whether the caller also holds the Transferd
 * right. It passes that flag, the filters and the user id to AdminManage.GetTransferLoadCarlist.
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
    public class TransferLoadListController : MellatecApiController
    {
        /// <summary>
        /// 获取装车列表
        /// </summary>
        /// <param name="req">TransferLoadListRequest</param>
        /// <returns>TransferLoadListResponse</returns>
        [NonAction]
        public TransferLoadListResponse Post([FromBody] TransferLoadListRequest req)
        {
            try
            {
                SignUtils<TransferLoadListRequest> signUtil = new SignUtils<TransferLoadListRequest>(req);
                signUtil.VerificationReq(req.Sign);

                MellatecIdentity identity = (MellatecIdentity)HttpContext.Current.User.Identity;
                AdminManage manage = new AdminManage();
                manage.HasRights(identity.Rights, RightIds.TransferConfirmCarView, req.Language);
                // This two-argument HasRights yields a bool that is passed on as HasDeleteRights,
                // so the list is still returned when the caller lacks the Transferd right, only
                // with the flag false.
                bool HasDeleteRights = manage.HasRights(identity.Rights, RightIds.Transferd);//0009011-装车-删除
                return manage.GetTransferLoadCarlist(req.PageSize, req.PageIndex,
                    req.WarehouseId, req.TargetWarehouseId,
                    req.StartDate, req.EndDate,
                    req.OrderNo, req.CollectNo, req.BoxNo, req.ExOrderNo, req.CollectBoxNo,
                    identity.Employee.UserId, HasDeleteRights);
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<TransferLoadListResponse>(ex);
            }
        }
    }
}
