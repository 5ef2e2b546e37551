/*
 * Answers whether an SMS device is known by passing the ICCID and IMSI from the POST body to
 * SmsManage.IsExist. The class carries no WebApiAuthFilter attribute, and no signature check is
 * made here.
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
    /// 短信设备查询
    /// </summary>
    public class SmsDevExistController : MellatecApiController
    {
        /// <summary>
        /// 检查设备是否存在
        /// </summary>
        /// <param name="req"></param>
        /// <returns>SmsDevExistResponse</returns>
        public SmsDevExistResponse Post([FromBody] SmsDevExistRequest req)
        {
            try
            {
                SmsManage manage = new SmsManage();
                return manage.IsExist(req.ICCID, req.IMSI);
            }
            catch (Exception ex)
            {
                // Exceptions from the lookup are turned into an SmsDevExistResponse by
                // FollowException.
                return ApiUtils.FollowException<SmsDevExistResponse>(ex);
            }
        }
    }
}
