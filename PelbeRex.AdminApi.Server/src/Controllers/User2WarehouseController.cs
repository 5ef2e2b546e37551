/*
 * Serves the current employee's warehouse data through two Get overloads that differ only in their
 * last parameter. With Type_Id, it returns the employee's warehouses filtered by Type_Id, after a
 * rights check on the 工作仓 module. With WarehouseId, it returns that warehouse's storage list. Both
 * rebuild a request from the query values, verify sign against it with SignUtils, and return
 * exceptions through ApiUtils.FollowException.
 */
using PelbeRex.AdminApi.Core;
using Mellatec.Api.Request.Admin;
using Mellatec.Api.Response.Admin;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Security;
using Mellatec.Web.Http;
using System;
using System.Web;
using System.Web.Http;
using Mellatec.Web.Http.Filters;
using System.Net.Http;

namespace PelbeRex.AdminApi.Server.Controllers
{
    /// <summary>
    /// 用户工作仓库控制器
    /// </summary>
    [WebApiAuthFilter]
    public class User2WarehouseController : MellatecApiController
    {
        /// <summary>
        /// 仓库查询
        /// </summary>
        /// <param name="app_key"></param>
        /// <param name="language"></param>
        /// <param name="sign"></param>
        /// <param name="uniqueid"></param>
        /// <param name="Type_Id"></param>
        /// <returns></returns>
        public AdminUserWarehouseResponse Get(string app_key, string language, string sign, string uniqueid, byte Type_Id)
        {
            try
            {
                // The signed object holds app_key, uniqueid, language and Type_Id, so the client
                // must sign those values. Guid.Parse runs inside the try, so a malformed uniqueid
                // becomes an error response rather than an unhandled exception.
                var req = new AdminUserWarehouseRequest()
                {
                    App_Key = app_key,
                    UniqueId = Guid.Parse(uniqueid),
                    Language = language,
                    Type_Id = Type_Id

                };
                var signUtil = new SignUtils<AdminUserWarehouseRequest>(req);
                signUtil.VerificationReq(sign);

                //拿到用户id
                MellatecIdentity user = (MellatecIdentity)HttpContext.Current.User.Identity;
                //获取用户id
                long userId = user.Employee.UserId;
               

                var dao = new AdminManage();
                dao.HasRights(user.Rights, (int)AdminModuleEnum.工作仓, req.Language);
                // The raw language argument and Type_Id go to the lookup along with the user id;
                // req.Language holds the same language value.
                var response = dao.GetWareHouseByUserId(userId, language, Type_Id);
                return response;
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<AdminUserWarehouseResponse>(ex);
            }
        }

       

        public AdminWarehouseStorageResponse Get(string app_key, string language, string sign, string uniqueid, int WarehouseId)
        {
            try
            {
                // Here WarehouseId, not Type_Id, is part of the signed object. The storage list is
                // then fetched by that id and the language alone.
                var req = new AdminWarehouseStorageRequest()
                {
                    App_Key = app_key,
                    UniqueId = Guid.Parse(uniqueid),
                    Language = language,
                    WarehouseId = WarehouseId

                };
                var signUtil = new SignUtils<AdminWarehouseStorageRequest>(req);
                signUtil.VerificationReq(sign);

                var user = (MellatecIdentity)HttpContext.Current.User.Identity;
                var userId = user.Employee.UserId;

                var dao = new AdminManage();
                var response = dao.GetStorageListByWareHouseId(WarehouseId,language);
                return response;
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<AdminWarehouseStorageResponse>(ex);
            }
        }
    }
}
