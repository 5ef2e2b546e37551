/*
 * Handles a signed courier-operation request from the PC client: it verifies the signature, stamps
 * the request with the caller's working warehouse, and passes it with the caller's native name and
 * user id to LocalExpress.OperLocalBusinessExpress. Any exception, including one raised during
 * verification, becomes a reply of the NullResponse type through ApiUtils.FollowException.
 */
using System;
using System.Web;
using System.Web.Http;
using PelbeRex.AdminApi.Core;
using Mellatec;
using Mellatec.Api.Request.Admin;
using Mellatec.Api.Response;
using Mellatec.Api.Response.Express;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Security;
using Mellatec.Web.Http;
using Mellatec.Web.Http.Filters;

namespace PelbeRex.AdminApi.Server.Controllers
{
    /// <summary>
    /// PC 快递操作：包含入库（入库单），出库(出库单)，完成(物流在途).
    /// </summary>
    [WebApiAuthFilter]
    public class ExpressConfirmController : MellatecApiController
    {
        /// <summary>
        /// 快递操作 
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public MellatecResponse Post([FromBody] ExpressCofirmRequest req)
        {
            try
            {
                var signUtil = new SignUtils<ExpressCofirmRequest>(req);
                signUtil.VerificationReq(req.Sign);
                var identitys = (MellatecIdentity)HttpContext.Current.User.Identity;
                // A nullable warehouse id with no value prints as an empty string, so TryParse
                // fails and the request carries warehouse 0 instead of throwing.
                int warhouseId = 0;
                int.TryParse(identitys.Employee.WorkingWarehouseId.ToString(), out warhouseId);
                req.WarehouseId = warhouseId;
                var manage = new LocalExpress();
                return manage.OperLocalBusinessExpress(req, identitys.Employee.NativeName, identitys.Employee.UserId);
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<NullResponse>(ex);
            }
        }

    }

}
