/*
 * Returns the storage locations of the employee's working warehouse. Get verifies the signature
 * over app_key, uniqueid and language, then reads the working warehouse from the request identity
 * and queries AdminManage with it. Any exception is converted into the response through
 * ApiUtils.FollowException.
 */
using PelbeRex.AdminApi.Core;
using Mellatec.Api.Request.Admin;
using Mellatec.Api.Response.Admin;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Security;
using Mellatec.Web.Http;
using System;
using System.Web;
using System.Web.Http;
using Mellatec.Web.Http.Filters;

namespace PelbeRex.AdminApi.Server.Controllers
{
    [WebApiAuthFilter]
    public class User2WarehouseStorageController : MellatecApiController
    {
        public AdminWarehouseStorageResponse Get(string app_key, string language, string sign, string uniqueid)
        {
            try
            {
                var req = new User2WarehouseStorageRequest()
                {
                    App_Key = app_key,
                    UniqueId = Guid.Parse(uniqueid),
                    Language = language,
                };
                var signUtil = new SignUtils<User2WarehouseStorageRequest>(req);
                signUtil.VerificationReq(sign);

                var user = (MellatecIdentity)HttpContext.Current.User.Identity;
                var userId = user.Employee.UserId;

                var dao = new AdminManage();

                // For example, an employee with WorkingWarehouseId 12 gets the storage list of
                // warehouse 12, while an employee with no value gets warehouse 6.
                var wareHouseId = user.Employee.WorkingWarehouseId.HasValue ? user.Employee.WorkingWarehouseId.Value : 6;//设置默认值，避免用户没工作仓

                var response = dao.GetStorageListByWareHouseId(wareHouseId, language);
                return response;
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<AdminWarehouseStorageResponse>(ex);
            }
        }
    }
}
