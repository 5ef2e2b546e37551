/*
 * Handles a POST that scans a collection serial number and returns its details. It checks the sign
 * and checks right id 20. It then calls AdminManage.ScanCollectSerial with the serial, warehouse,
 * IsConfirm flag and language. Exceptions become a ScanCollectSerialNoResponse through
 * ApiUtils.FollowException.
 */
using PelbeRex.AdminApi.Core;
using Mellatec.Api.Request.Admin;
using Mellatec.Api.Response.Admin;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Security;
using Mellatec.Web.Http;
using Mellatec.Web.Http.Filters;
using System;
using System.Web;
using System.Web.Http;

namespace PelbeRex.AdminApi.Server.Controllers {
    /// <summary>
    /// 扫描集包单，获取集包单详情
    /// </summary>
    [WebApiAuthFilter]
    public class ScanCollectSerialNoController : MellatecApiController {

        public ScanCollectSerialNoResponse Post([FromBody] ScanCollectSerialNoRequest req) {
            try {
                SignUtils<ScanCollectSerialNoRequest> signUtil = new SignUtils<ScanCollectSerialNoRequest>(req);
                //检验签名是否有效
                signUtil.VerificationReq(req.Sign);

                MellatecIdentity user = (MellatecIdentity)HttpContext.Current.User.Identity;
                long CreatedById = user.Employee.UserId;
                string CreatedByName = user.Employee.NativeName;
                AdminManage manage = new AdminManage();
                manage.HasRights(user.Rights, 20, req.Language);
                // Only values from the request body reach this call; IsConfirm is forwarded as
                // given.
                return manage.ScanCollectSerial(req.CollectSerialNo, req.WareHouseId, req.IsConfirm, req.Language);
            } catch (Exception ex) {
                return ApiUtils.FollowException<ScanCollectSerialNoResponse>(ex);

            }
        }
    }
}
