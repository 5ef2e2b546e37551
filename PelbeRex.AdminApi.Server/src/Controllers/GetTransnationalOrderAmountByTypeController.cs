/*
 * Returns the amount of a cross-border order record selected by type id and record id. The lookup
 * is scoped to the signed-in employee's user id and working warehouse and runs only once the
 * request signature has been checked.
 */
using System;
using System.Web.Http;
using Mellatec.Api.Request;
using Mellatec.Api.Request.Admin;
using Mellatec.Api.Response.Admin;
using Mellatec.Security;
using Mellatec.Web.Http;
using Mellatec.Web.Http.Filters;
using PelbeRex.AdminApi.Core;
using Mellatec.Api.Response;
using Mellatec.Portal.ApiClient.Helpers;
using System.Web;

namespace PelbeRex.AdminApi.Server.Controllers
{
    [WebApiAuthFilter]
    public class GetTransnationalOrderAmountByTypeController : MellatecApiController
    {
        public GetTransnationalOrderAmountByTypeResponse Post([FromBody] GetTransnationalOrderAmountByTypeRequest req)
        {
            try
            {
                var signUtil = new SignUtils<GetTransnationalOrderAmountByTypeRequest>(req);
                signUtil.VerificationReq(req.Sign);
                var identitys = (MellatecIdentity)System.Web.HttpContext.Current.User.Identity;
                var userId = identitys.Employee.UserId;
                var nativeName = identitys.Employee.NativeName;
                var manage = new AdminManage();
                // The warehouse id goes to AdminManage in the form the employee object holds it,
                // without the TryParse conversion that the express controllers use.
                return manage.GetTransnationalOrderAmountByType(userId, req.TypeId, req.RecordId, identitys.Employee.WorkingWarehouseId);

            }
            catch (Exception ex)
            {
                // Any exception, whether from signature verification, the identity cast or the
                // lookup, becomes a response of the action's type.
                return ApiUtils.FollowException<GetTransnationalOrderAmountByTypeResponse>(ex);
            }

        }
    }
}
