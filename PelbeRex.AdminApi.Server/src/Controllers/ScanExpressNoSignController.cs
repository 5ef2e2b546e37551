/*
 * Handles a POST that signs for a package by scanning its express number. After the sign check, it
 * runs a rights check with RightIds.ExpressInquiries and chooses the warehouse. It then calls
 * AdminManage.SignExpressNoRecord with the company id, express number, warehouse, language and the
 * employee's id and NativeName.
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

namespace PelbeRex.AdminApi.Server.Controllers {
    /// <summary>
    /// 取件签收，快速签收的扫描快递单号签收功能处理
    /// </summary>
    [WebApiAuthFilter]
    public class ScanExpressNoSignController : MellatecApiController {

        public SignForPackageResponse Post([FromBody] SignForPackageRequest req)
        {
            try
            {
                SignUtils<SignForPackageRequest> signUtil = new SignUtils<SignForPackageRequest>(req);
                signUtil.VerificationReq(req.Sign);
                MellatecIdentity user = (MellatecIdentity)HttpContext.Current.User.Identity;
                //签收： SingForParcelLog
                long CreatedById = user.Employee.UserId;
                string CreatedByName = user.Employee.NativeName;
                AdminManage manage = new AdminManage();
               
                manage.HasRights(user.Rights, RightIds.ExpressInquiries, req.Language);

                // The employee's working warehouse overrides the request's WarehouseId when it is
                // neither null nor 0. For example, a request for 5 from an employee with working
                // warehouse 12 signs at 12; with a working warehouse of 0 or null it signs at 5.
                int WarehouseId = req.WarehouseId;
                if (user.Employee.WorkingWarehouseId!=null) {
                    if (user.Employee.WorkingWarehouseId!=0) {
                        // Convert.ToInt32 turns the non-null, non-zero working warehouse into a
                        // plain int.
                        WarehouseId = Convert.ToInt32(user.Employee.WorkingWarehouseId);
                    }                    
                }
                return manage.SignExpressNoRecord(req.CompanyId, req.ExpressNo, WarehouseId, req.Language,
                      user.Employee.UserId, user.Employee.NativeName);
            } catch (Exception ex) {
                return ApiUtils.FollowException<SignForPackageResponse>(ex);
            }
        }

    }
}
