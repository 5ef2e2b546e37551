/*
 * Manages the collect bags an employee has scanned into their current work. Post adds a scanned
 * bag, one Get lists the employee's bags, and a second Get removes a bag by serial number. Each
 * action reads the employee from the request identity, creates a new AdminManage and calls
 * HasRights for the 我的集包袋 module before the data call. Any exception becomes the typed response
 * through ApiUtils.FollowException. Web API picks between the two Get overloads by whether
 * boxserialno is present in the query string.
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
using Mellatec;
using Mellatec.Api;

namespace PelbeRex.AdminApi.Server.Controllers
{
    [WebApiAuthFilter]
    public class User2CollectBoxController : MellatecApiController
    {
        /// <summary>
        /// 员工扫描集包袋,存到当前员工的工作中去
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public User2CollectBoxResponse Post([FromBody]ScanBox2CollectRequest req)
        {
            try
            {
                // The signature check runs first. If VerificationReq throws, no identity is read
                // and nothing is scanned, and the catch below returns the error response.
                var signUtil = new SignUtils<ScanBox2CollectRequest>(req);
                signUtil.VerificationReq(req.Sign);
                //拿到用户id
                var user = (MellatecIdentity)HttpContext.Current.User.Identity;
                //获取用户id
                long userId = user.Employee.UserId;
                var name = user.Employee.NativeName;

                var dao = new AdminManage();
                // The return value is ignored. If HasRights throws, ScanCollectBox never runs.
                dao.HasRights(user.Rights, (int)AdminModuleEnum.我的集包袋, req.Language);
                var response = dao.ScanCollectBox(req.BoxSerialNo, userId, name, req.Language);
                return response;
            }
            catch (Exception ex)
            {
                // FollowException<T> builds the error as a User2CollectBoxResponse, so callers get
                // the same response type on success and on failure.
                return ApiUtils.FollowException<User2CollectBoxResponse>(ex);
            }
        }

        /// <summary>
        /// 获取该员工已扫描的工作中的集包袋
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public User2CollectBoxDetailResponse Get(string app_key, string language, string sign, string uniqueid)
        {
            try
            {
                //拿到用户id
                var user = (MellatecIdentity)HttpContext.Current.User.Identity;
                //获取用户id
                long userId = user.Employee.UserId;
                var name = user.Employee.NativeName;

                var dao = new AdminManage();
                dao.HasRights(user.Rights, (int)AdminModuleEnum.我的集包袋, language);
                //因为返回结构体的原因所以从response取值
                var response = dao.GetUser2CollectBoxList(userId);
                return response;
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<User2CollectBoxDetailResponse>(ex);
            }
        }

        /// <summary>
        /// 将已扫描的集包袋剔除工作台
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public User2CollectBoxResponse Get(string app_key, string language, string sign, string uniqueid, string boxserialno)
        {
            try
            {
                // The object given to SignUtils holds only app_key, uniqueid and language, so the
                // signature is checked over those fields. Guid.Parse runs inside the try, so a
                // malformed uniqueid comes back as an error response.
                var signUtil = new SignUtils<MellatecRequest>(new MellatecRequest { App_Key = app_key, UniqueId = Guid.Parse(uniqueid), Language = language });
                signUtil.VerificationReq(sign);
                //拿到用户id
                var user = (MellatecIdentity)HttpContext.Current.User.Identity;
                //获取用户id
                long userId = user.Employee.UserId;
                var name = user.Employee.NativeName;

                var dao = new AdminManage();
                dao.HasRights(user.Rights, (int)AdminModuleEnum.我的集包袋, language);
                //因为返回结构体的原因所以从response取值
                var response = dao.RemoveCollectBox(boxserialno, userId, name);
                return response;
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<User2CollectBoxResponse>(ex);
            }
        }
    }
}
