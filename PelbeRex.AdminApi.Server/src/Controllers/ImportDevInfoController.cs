/*
 * Imports SIM card and terminal data: once the signed request body is verified, its ICCID, IMSI,
 * SCode and SIMNum values go to SmsManage.ImportDevInfo, whose response is returned.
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
    public class ImportDevInfoController : MellatecApiController
    {
        /// <summary>
        /// 导入SIM卡及终端信息
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public ImportDevInfoResponse Post([FromBody] ImportDevInfoRequest req)
        {
            try
            {
                SignUtils<ImportDevInfoRequest> signUtil = new SignUtils<ImportDevInfoRequest>(req);
                signUtil.VerificationReq(req.Sign);
                // A new SmsManage is created for each call, and the caller's identity is not
                // consulted.
                return new SmsManage().ImportDevInfo(req.ICCID, req.IMSI, req.SCode,req.SIMNum);
            }
            catch (Exception ex)
            {
                // Failures come back as an ImportDevInfoResponse.
                return ApiUtils.FollowException<ImportDevInfoResponse>(ex);
            }

        }
    }
}
