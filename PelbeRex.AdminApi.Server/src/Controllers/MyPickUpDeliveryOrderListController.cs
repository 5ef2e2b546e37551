/*
 * Serves two GET overloads that list pick-up and delivery records tied to the signed-in employee.
 * Each overload builds a request object from the query-string values and checks the supplied sign
 * against it with SignUtils. It then reads the employee's UserId from the current HttpContext
 * identity and passes it to AdminManage as the creator filter. The longer overload pages the list
 * and filters it by date, warehouse and status. The four-argument overload asks only for the
 * waiting list in the given language. Any exception, including a malformed uniqueid, comes back as
 * a GetWaitTransnationalOrderListResponse from ApiUtils.FollowException.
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

namespace PelbeRex.AdminApi.Server.Controllers {
    /// <summary>
    /// 提取的配送出库单列表接口（揽件揽货配送扫描）
    /// </summary>
    [WebApiAuthFilter]
    public class MyPickUpDeliveryOrderListController : MellatecApiController {
        public GetWaitTransnationalOrderListResponse Get(string app_key, string language, string sign, string uniqueid, string PageSize, string PageIndex, byte StatuId, int WareId, string StartDate = "", string EndDate = "") {
            try {
                // Guid.Parse throws on a missing or malformed uniqueid, which lands in the catch
                // below. Paging and date values stay strings and are passed on unparsed.
                MyPickUpDeliveryOrderRequest req = new MyPickUpDeliveryOrderRequest() { App_Key = app_key, UniqueId = Guid.Parse(uniqueid), Language = language, PageSize = PageSize, PageIndex = PageIndex, StartDate = StartDate, EndDate = EndDate, WareId = WareId, StatuId = StatuId };
                var signUtil = new SignUtils<MyPickUpDeliveryOrderRequest>(req);
                // Verification runs before the identity is read or any query is made.
                signUtil.VerificationReq(sign);
                MellatecIdentity user = (MellatecIdentity)HttpContext.Current.User.Identity;
                AdminManage query = new AdminManage();
                long CreatedById = user.Employee.UserId;
                return query.GetMyPickUpDeliveryRecordList(PageSize, PageIndex, StartDate, EndDate, WareId, StatuId, CreatedById);
            } catch (Exception ex) {
                return ApiUtils.FollowException<GetWaitTransnationalOrderListResponse>(ex);
            }
        }

        public GetWaitTransnationalOrderListResponse Get(string app_key, string language, string sign, string uniqueid) {
            try {
                WaitPickUpDeliveryOrderRequest req = new WaitPickUpDeliveryOrderRequest() { App_Key = app_key, UniqueId = Guid.Parse(uniqueid), Language = language };
                var signUtil = new SignUtils<WaitPickUpDeliveryOrderRequest>(req);
                signUtil.VerificationReq(sign);

                MellatecIdentity user = (MellatecIdentity)HttpContext.Current.User.Identity;
                long CreatedById = user.Employee.UserId;
                AdminManage query = new AdminManage();
                // Only the employee id and language reach this query. app_key, uniqueid and sign
                // serve only the sign check.
                return query.GetMyWaitPickUpDeliveryList(CreatedById, language);
            } catch (Exception ex) {
                return ApiUtils.FollowException<GetWaitTransnationalOrderListResponse>(ex);
            }
        }
    }
}
