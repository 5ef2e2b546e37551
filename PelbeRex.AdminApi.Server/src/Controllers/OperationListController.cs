/*
 * Answers a GET for a paged list of warehouse operation records. Query-string values are copied
 * into an OperationListRequest, and the sign is checked against that object. The caller's rights
 * are then checked with right id 10, and AdminManage.GetOperationList runs with the values read
 * back from the request. Errors become an OperationListResponse through ApiUtils.FollowException.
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
    /// 仓库操作列表查询
    /// </summary>
    [WebApiAuthFilter]
    public class OperationListController : MellatecApiController {

        public OperationListResponse Get(string app_key, string uniqueid, string language, string sign
           , int pageSize, int pageIndex,
            byte typeId, byte boxTypeId, int warehouseId, DateTime? dateFrom = null, DateTime? dateTo = null) {
            try {
                // dateFrom and dateTo default to null when omitted, and the null passes straight
                // through to the query.
                OperationListRequest req = new OperationListRequest() {
                    App_Key = app_key, PageSize = pageSize, PageIndex = pageIndex,
                    UniqueId = Guid.Parse(uniqueid), Language = language, DateFrom = dateFrom, DateTo = dateTo, TypeId = typeId,
                    BoxTypeId = boxTypeId, WarehouseId = warehouseId
                };
                var signUtil = new SignUtils<OperationListRequest>(req);
                signUtil.VerificationReq(sign);

                MellatecIdentity user = (MellatecIdentity)HttpContext.Current.User.Identity;
                AdminManage query = new AdminManage();
                // The rights check comes after the sign check and before the query. Its return
                // value is not used.
                query.HasRights(user.Rights, 10, req.Language); //操作记录
                return query.GetOperationList(req.WarehouseId, req.DateFrom, req.DateTo, req.TypeId, req.BoxTypeId, req.PageSize, req.PageIndex);
            } catch (Exception ex) {
                return ApiUtils.FollowException<OperationListResponse>(ex);
            }
        }

  
    }
}
