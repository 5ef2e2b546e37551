/*
 * Handles a POST that sets the expected delivery time of a load record. After the sign check, it
 * rejects an empty ExpectTime and parses the text. It then calls
 * AdminManage.SetLoadCarExpectSendTime with the record id, time, language and employee. Exceptions
 * return a LoadCarResponse.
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
    /// 预计派送时间设置
    /// </summary>
    [WebApiAuthFilter]
    public class SetLoadCarExpectSendTimeController : MellatecApiController {

        public LoadCarResponse Post([FromBody] SetLoadCarExpectSendTimeRequest req) {
            try {
                SignUtils<SetLoadCarExpectSendTimeRequest> signUtil = new SignUtils<SetLoadCarExpectSendTimeRequest>(req);
                //检验签名是否有效
                signUtil.VerificationReq(req.Sign);
                MellatecIdentity user = (MellatecIdentity)HttpContext.Current.User.Identity;

                AdminManage manage = new AdminManage();
                long CreatedById = user.Employee.UserId;
                string CreatedByName = user.Employee.NativeName;
                // Null or empty text throws an exception whose message says the expected delivery
                // time cannot be empty; the catch then turns it into the response.
                if (string.IsNullOrEmpty(req.ExpectTime)) {
                    throw new Exception("预计派送时间不能为空");
                }
                // DateTime.Parse follows the server's current culture and throws a FormatException
                // on text it cannot read, such as "abc"; that also ends in the catch.
                DateTime ExpectTime = DateTime.Parse(req.ExpectTime);
                return manage.SetLoadCarExpectSendTime(req.RecordId, ExpectTime, req.Language, CreatedById, CreatedByName);

            } catch (Exception ex) {
                return ApiUtils.FollowException<LoadCarResponse>(ex);
            }
           
        }
    }
}
