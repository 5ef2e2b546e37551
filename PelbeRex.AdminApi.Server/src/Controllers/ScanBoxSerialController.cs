/*
 * Handles a POST that scans a box serial against a collection serial number. After the sign check
 * it reads the employee's id and NativeName and checks right id 3. It then hands the box serial,
 * collection serial and creator to AdminManage.ScanBoxSerial. It returns a
 * ScanCollectSerialNoResponse, the same type as the collection-scan endpoint, with exceptions
 * mapped by ApiUtils.FollowException.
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
    /// 扫描集包单，如果集包单没有打包，则按托运单包含的箱号进行装箱
    /// </summary>
    [WebApiAuthFilter]
    public class ScanBoxSerialController : MellatecApiController {
        public ScanCollectSerialNoResponse Post([FromBody] ScanBoxSerialNoRequest req) {
            try {
                SignUtils<ScanBoxSerialNoRequest> signUtil = new SignUtils<ScanBoxSerialNoRequest>(req);
                //检验签名是否有效
                signUtil.VerificationReq(req.Sign);
                MellatecIdentity user = (MellatecIdentity)HttpContext.Current.User.Identity;
                long CreatedById = user.Employee.UserId;
                string CreatedByName = user.Employee.NativeName;
                AdminManage manage = new AdminManage();
                manage.HasRights(user.Rights, 3, req.Language);
                // The box serial comes first, then the collection serial it is scanned into.
                return manage.ScanBoxSerial(req.BoxSerialNo, req.CollectSerialNo, CreatedById, CreatedByName, req.Language);
            } catch (Exception ex) {
                return ApiUtils.FollowException<ScanCollectSerialNoResponse>(ex);

            }
        }

    }
}
