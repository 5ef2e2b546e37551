/*
 * Serves loading records in two ways. POST verifies the signed body, checks right code 17 and asks
 * AdminManage.LoadCar to resolve a load by order number or record id within the employee's working
 * warehouse, passing the user id and native name. GET reads the record id from the query string,
 * checks the same right and returns the loading detail for that id without calling SignUtils.
 */
using System;
using PelbeRex.AdminApi.Core;
using Mellatec.Api.Request;
using Mellatec.Api.Request.Admin;
using Mellatec.Api.Response.Admin;
using Mellatec.Security;
using System.Web;
using System.Web.Http;
using Mellatec.Web.Http;
using Mellatec.Web.Http.Filters;
using System.Web.Http.Description;
using Mellatec.Portal.ApiClient.Helpers;

namespace PelbeRex.AdminApi.Server.Controllers
{
    /// <summary>
    /// IgnoreApi hides this controller from API description, so it is left out of generated API
    /// listings while its routes still respond.
    /// </summary>
    [WebApiAuthFilter]
    [ApiExplorerSettings(IgnoreApi = true)]//废弃,这块改为转移操作收货
    public class LoadCarController : MellatecApiController
    {
        /// <summary>
        /// 根据订单号或装车ID获取装车信息
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public LoadCarResponse Post([FromBody]LoadCarRequest req)
        {
            try
            {
                var signUtil = new SignUtils<LoadCarRequest>(req);
                signUtil.VerificationReq(req.Sign);
                var identitys = (MellatecIdentity)HttpContext.Current.User.Identity;
                long userId = identitys.Employee.UserId;
                var nativeName = identitys.Employee.NativeName;
                AdminManage manage = new AdminManage();
                // Value throws InvalidOperationException when the employee has no working
                // warehouse, so POST fails through the catch here, whereas the express controllers
                // fall back to 0.
                int warehouseId = identitys.Employee.WorkingWarehouseId.Value;
                manage.HasRights(identitys.Rights, 17,req.Language);
                return manage.LoadCar(req.OrderNo, req.RecordId, warehouseId, userId, nativeName,req.Language);
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<LoadCarResponse>(ex);
            }
        }

        /// <summary>
        /// 根据装车订单ID获取装车订单详情(小程序)
        /// </summary>
        /// <param name="app_key"></param>
        /// <param name="language"></param>
        /// <param name="sign"></param>
        /// <param name="uniqueid"></param>
        /// <param name="record_id"></param>
        /// <returns></returns>
        public LoadCarResponse Get(string app_key, string language, string sign, string uniqueid, string record_id)
        {
            try
            {
                MellatecIdentity identitys = (MellatecIdentity)HttpContext.Current.User.Identity;
                long userId = identitys.Employee.UserId;
                var nativeName = identitys.Employee.NativeName;
                AdminManage manage = new AdminManage();
                manage.HasRights(identitys.Rights, 17,language);
                // Guid.Parse throws on a null or malformed record_id, and the error response then
                // comes from the catch.
                Guid recordId = Guid.Parse(record_id);
                return manage.GetLoadCartDetails(recordId,language);
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<LoadCarResponse>(ex);
            }
        }
    }
}
