/*
 * Reports whether a user name exists by logging the name from the request body and returning the
 * result of SmsManage.UserIsExist. There is no signature check or catch, so exceptions propagate
 * to the Web API pipeline.
 */
using System.Web.Http;
using Mellatec.Api.Request.Admin;
using Mellatec.Api.Response.Admin;
using Mellatec.Web.Http;
using PelbeRex.AdminApi.Core;
using Mellatec.Portal.ApiClient.Helpers;

using System.Transactions;

namespace PelbeRex.AdminApi.Server.Controllers
{
    public class GetUserController : MellatecApiController
    {
        #region 接口
        public GetUserResponse Post([FromBody] GetUserRequest req)
        {
            LoggerInstance.Logger().Info("用户名：" + req.UserName);
            return new SmsManage().UserIsExist(req.UserName);
        }
        #endregion
    }
}
