/*
 * Handles a POST that takes a scanned serial number and fetches the shipments that can be picked
 * up. It checks the sign, then calls AdminManage.GetTransnationalOrderByPickUpSelf with the
 * serial, type id, warehouse and language. Any exception comes back as a
 * GetTransnationalOrderDetailResponse.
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
    /// 揽派件揽件子页面，柜子号扫描，获取可以揽件的货件
    /// </summary>
    [WebApiAuthFilter]
    public class PickUpBySelfController : MellatecApiController
    {
        public GetTransnationalOrderDetailResponse Post([FromBody] PickUpBySelfRequest req)
        {
            try
            {
                SignUtils<PickUpBySelfRequest> signUtil = new SignUtils<PickUpBySelfRequest>(req);
                //检验签名是否有效
                signUtil.VerificationReq(req.Sign);
                MellatecIdentity user = (MellatecIdentity)HttpContext.Current.User.Identity;

                AdminManage manage = new AdminManage();
                // The warehouse id comes from the request body, not from the employee record.
                return manage.GetTransnationalOrderByPickUpSelf(req.SerialNo, req.TypeId, req.WareHouseId, req.Language);
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<GetTransnationalOrderDetailResponse>(ex);

            }
        }

    }
}
