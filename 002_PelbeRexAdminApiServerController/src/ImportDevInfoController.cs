using System;
using System.Web.Http;
using Mellatec.AdminApi.Request.Admin;
using Mellatec.Api.Request.Admin;
using Mellatec.Api.Response.Admin;
using Mellatec.Trace.ServerSide.Instance;
using Mellatec.Web.Http;
using PelbeRex.AdminApi.Core;
using Mellatec.Portal.ApiClient.Helpers;

using Mellatec.Coupon.Framework;
using Mellatec.Coupon;
using System.Transactions;
using Mellatec.Api.Request.Theme;
using Mellatec.Operation.Qo;
using Mellatec.Operation.Services.Command;

namespace PelbeRex.AdminApi.Server.Controllers
{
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
                return new SmsManage().ImportDevInfo(req.ICCID, req.IMSI, req.SCode,req.SIMNum);
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<ImportDevInfoResponse>(ex);
            }

        }
    }
}
