/*
 * Receives SMS data over POST and saves it. The request signature is verified, then the infos,
 * sender number, send date, content and user id are passed unchanged to SmsManage.SaveSmsInfo. No
 * rights check or identity lookup is made here.
 */
using System;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using Mellatec.Api.Response.Admin;
using PelbeRex.AdminApi.Core;
using Mellatec.Api.Request.Admin;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Web.Http.Filters;
using Mellatec.Security;
using Mellatec.Web.Http;

namespace PelbeRex.AdminApi.Server.Controllers
{
    /// <summary>
    /// 接收短信
    /// </summary>
    [WebApiAuthFilter]
    public class SmsController : MellatecApiController
    {
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="req"></param>
        /// <returns>SmsResponse</returns>
        public SmsResponse Post([FromBody] SmsRequest req)
        {
            try
            {
                SignUtils<SmsRequest> signUtil = new SignUtils<SmsRequest>(req);
                signUtil.VerificationReq(req.Sign);
                SmsManage manage = new SmsManage();
                return manage.SaveSmsInfo(req.Infos, req.SendNumber, req.SendDate, req.Content, req.UserId);
            }
            catch (Exception ex)
            {
                // Any exception raised above is converted into an SmsResponse rather than
                // propagating to the client.
                return ApiUtils.FollowException<SmsResponse>(ex);
            }
        }
    }
}
