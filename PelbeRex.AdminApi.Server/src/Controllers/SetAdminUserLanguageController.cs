/*
 * Handles a POST that sets which system language the signed-in admin user sees. After the sign
 * check, it calls AdminManage.SetAdminUserLanguage with the employee's id and NativeName, the
 * chosen SetLanguage and the request Language. It returns the resulting UserLoginGetResponse, and
 * ApiUtils.FollowException maps any exception.
 */
using PelbeRex.AdminApi.Core;
using Mellatec.Api.Request.Admin;
using Mellatec.Api.Response;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Security;
using Mellatec.Web.Http;
using Mellatec.Web.Http.Filters;
using System;
using System.Web;
using System.Web.Http;

namespace PelbeRex.AdminApi.Server.Controllers {
    /// <summary>
    /// 设置可见的系统语言类型
    /// </summary>
    [WebApiAuthFilter]
  public class SetAdminUserLanguageController : MellatecApiController {

        public UserLoginGetResponse Post([FromBody] SetAdminUserLanguageRequest req)
        {
            try {
                SignUtils<SetAdminUserLanguageRequest> signUtil = new SignUtils<SetAdminUserLanguageRequest>(req);
                //检验签名是否有效
                signUtil.VerificationReq(req.Sign);
                MellatecIdentity user = (MellatecIdentity)HttpContext.Current.User.Identity;
                long CreatedById = user.Employee.UserId;
                string CreatedByName = user.Employee.NativeName;
                AdminManage manage = new AdminManage();
                // SetLanguage is the value being stored, while Language is the request's own
                // language and is passed separately.
                var result = manage.SetAdminUserLanguage(CreatedById,CreatedByName,req.SetLanguage, req.Language);
                return result;

            } catch (Exception ex) {
                return ApiUtils.FollowException<UserLoginGetResponse>(ex);
            }
        }

    }
}
