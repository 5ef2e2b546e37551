/*
 * Handles packages waiting to be signed for. One Get pages through waiting packages with optional
 * filters, a second Get lists the items of one package, and Post signs a package for the current
 * employee. Each action creates its own AdminManage, checks rights for its own module before the
 * data call, and returns failures as the typed response through ApiUtils.FollowException. Web API
 * chooses between the Get overloads by the query parameters supplied; for example, packageId and
 * language select the item list.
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

namespace PelbeRex.AdminApi.Server.Controllers
{
    [WebApiAuthFilter]
    public class WaitPackageListController : MellatecApiController
    {
        /// <summary>
        /// 待签收包裹查询
        /// </summary>
        /// <param name="app_key"></param>
        /// <param name="uniqueid"></param>
        /// <param name="language"></param>
        /// <param name="sign"></param>
        /// <param name="PageSize"></param>
        /// <param name="PageIndex"></param>
        /// <param name="ExpressNo"></param>
        /// <param name="OrderNo"></param>
        /// <param name="ShopName"></param>
        /// <param name="StartDate"></param>
        /// <param name="EndDate"></param>
        /// <returns></returns>
        public GetWaitPackageListResponse Get(string app_key, string uniqueid, string language, string sign, string PageSize, string PageIndex, string ExpressNo = "", string OrderNo = "", string ShopName = "", string StartDate = "", string EndDate = "")
        {
            try
            {
                // The optional filters default to empty strings. PageSize and PageIndex stay
                // strings and reach the data layer unparsed, so Guid.Parse is the only conversion
                // here, and it runs inside the try.
                var req = new WaitPackageListRequest()
                {
                    App_Key = app_key,
                    PageSize = PageSize,
                    PageIndex = PageIndex,
                    ExpressNo = ExpressNo,
                    OrderNo = OrderNo,
                    ShopName = ShopName,
                    StartDate = StartDate,
                    EndDate = EndDate,
                    UniqueId = Guid.Parse(uniqueid),
                    Language = language,
                };
                // Verification runs over the request built above, so the client must sign the
                // paging values and filters as well as app_key, uniqueid and language.
                var signUtil = new SignUtils<WaitPackageListRequest>(req);
                signUtil.VerificationReq(sign);

                //拿到用户id
                MellatecIdentity user = (MellatecIdentity)HttpContext.Current.User.Identity;
                //获取用户id
                long userId = user.Employee.UserId;

                var dao = new AdminManage();
                dao.HasRights(user.Rights, (int)AdminModuleEnum.待签收包裹, req.Language);
                // The filters go in a different order from this action's parameter list: the dates
                // come before ExpressNo, OrderNo and ShopName.
                var response = dao.GetWaitPackageListResponse(req.PageSize, req.PageIndex, req.StartDate, req.EndDate, req.ExpressNo, req.OrderNo, req.ShopName, language);
                return response;
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<GetWaitPackageListResponse>(ex);
            }
        }

        public GetWaitPackageItemListResponse Get(string packageId, string language)
        {
            try
            {
                MellatecIdentity user = (MellatecIdentity)HttpContext.Current.User.Identity;

                var dao = new AdminManage();
                // This item lookup checks a separate rights module, 待签收包裹详情, and uses only
                // packageId and language.
                dao.HasRights(user.Rights, (int)AdminModuleEnum.待签收包裹详情, language);
                var response = dao.GetWaitPackageItemListResponse(packageId, language);
                return response;
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<GetWaitPackageItemListResponse>(ex);
            }
        }

        public SignWaitPackageResponse Post([FromBody]WaitPackageSignRequest req)
        {
            try
            {
                var signUtil = new SignUtils<WaitPackageSignRequest>(req);
                // The sign comes from the body itself and is checked against that same body object
                // before any identity or rights are read.
                signUtil.VerificationReq(req.Sign);
                //拿到用户id
                MellatecIdentity user = (MellatecIdentity)HttpContext.Current.User.Identity;
                //获取用户id
                long userId = user.Employee.UserId;
                var name = user.Employee.NativeName;

                var dao = new AdminManage();
                dao.HasRights(user.Rights, (int)AdminModuleEnum.包裹签收, req.Language);
                // The whole request goes to SignWaitPackage, together with the employee's id and
                // native name.
                var response = dao.SignWaitPackage(req, userId, name);
                return response;
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<SignWaitPackageResponse>(ex);
            }
        }
    }
}
