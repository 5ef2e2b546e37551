/*
 * Looks up the stock-out order tied to a goods-finding serial number for the signed-in employee.
 * After a check for right code 53, the user id and native name are passed to AdminManage.
 */
using Mellatec.Api.Response.Admin;
using System;
using Mellatec.Portal.ApiClient.Helpers;
using PelbeRex.AdminApi.Core;
using Mellatec.Web.Http;
using System.Web;
using Mellatec.Security;
using Mellatec.Api.Request.Admin;

namespace PelbeRex.AdminApi.Server.Controllers
{
    [Mellatec.Web.Http.Filters.WebApiAuthFilter]
    public class GoodFindOrderController : MellatecApiController
    {

        public GetStockOutOrderResponse Get(string app_key, string uniqueid, string language, string sign, string serialNo)
        {
            try
            {
                MellatecIdentity identitys = (MellatecIdentity)System.Web.HttpContext.Current.User.Identity;
                AdminManage manage = new AdminManage();
                long userId = identitys.Employee.UserId;
                var nativeName = identitys.Employee.NativeName;
                // The result is ignored, so only a throw here stops the lookup; the language is
                // passed in for use by that check.
                manage.HasRights(identitys.Rights, 53, language);
                var result = manage.GetStockOutOrderByGoodFindOrder(serialNo, userId, nativeName);

                return result;
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<GetStockOutOrderResponse>(ex);
            }

        }

    }
}
