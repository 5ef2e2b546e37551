/*
 * Imports an SMS card-check record: after the signature is verified, the signed body's ICCID,
 * IMSI, content, sender number, send date and SCode are passed in that order to
 * SmsManage.ImportSms.
 */
using System;
using System.Web.Http;
using Mellatec.Api.Request.Admin;
using Mellatec.Api.Response.Admin;
using Mellatec.Web.Http;
using Mellatec.Web.Http.Filters;
using PelbeRex.AdminApi.Core;
using Mellatec.Portal.ApiClient.Helpers;

using System.Transactions;

namespace PelbeRex.AdminApi.Server.Controllers
{
    [WebApiAuthFilter]
    public class ImportSmsController : MellatecApiController
    {
        /// <summary>
        /// 导入短信核卡信息
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public ImportSmsResponse Post([FromBody] ImportSmsRequest req)
        {
            try
            {
                SignUtils<ImportSmsRequest> signUtil = new SignUtils<ImportSmsRequest>(req);
                signUtil.VerificationReq(req.Sign);
                // The argument order differs from ImportDevInfo, with SCode last here, so any edit
                // must keep it matching the parameter list of ImportSms.
                return new SmsManage().ImportSms(req.ICCID, req.IMSI, req.Content, req.SendNumber, req.SendDate,req.SCode);
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<ImportSmsResponse>(ex);
            }

        }

    }
}
