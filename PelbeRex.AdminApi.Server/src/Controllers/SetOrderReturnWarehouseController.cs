/*
 * Handles a POST that sends an order back to the warehouse. It checks the sign and reads the
 * employee's id and NativeName. It then calls AdminManage.SetOrderReturnWarehouse with the order
 * number, reason id, remark, language and creator. It returns a
 * GetTransnationalOrderDetailResponse, the same type as the self pick-up lookup, and
 * ApiUtils.FollowException maps any exception.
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
using System.Web.Http;

namespace PelbeRex.AdminApi.Server.Controllers
{
    /// <summary>
    /// 订单退回仓库
    /// </summary>
    [WebApiAuthFilter]
    public class SetOrderReturnWarehouseController : MellatecApiController
    {
        public GetTransnationalOrderDetailResponse Post([FromBody] SetOrderReturnWarehouseRequest req)
        {
            try
            {
                SignUtils<SetOrderReturnWarehouseRequest> signUtil = new SignUtils<SetOrderReturnWarehouseRequest>(req);
                //检验签名是否有效
                signUtil.VerificationReq(req.Sign);
                MellatecIdentity user = (MellatecIdentity)HttpContext.Current.User.Identity;

                AdminManage manage = new AdminManage();
                long CreatedById = user.Employee.UserId;
                string CreatedByName = user.Employee.NativeName;
                // Here the language comes before the creator id and name in the argument list.
                return manage.SetOrderReturnWarehouse(req.OrderNo, req.ReasonId, req.Remark, req.Language, CreatedById, CreatedByName);
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<GetTransnationalOrderDetailResponse>(ex);
            }
        }
    }
}
