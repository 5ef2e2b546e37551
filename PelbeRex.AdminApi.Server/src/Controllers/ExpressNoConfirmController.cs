/*
 * Confirms a shipment by its express number. After the signature check, the request's WarehouseId
 * is replaced with the employee's working warehouse. An options string holding that warehouse and
 * the request language is then passed, with the express number, to LocalExpress. Errors come back
 * as an OperResultValueResponse through ApiUtils.FollowException.
 */
using System;
using System.Web;
using System.Web.Http;
using PelbeRex.AdminApi.Core;
using PelbeRex.AdminApi.Core.Comm;
using Mellatec.Api.Request.Admin;
using Mellatec.Api.Response.Admin;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Security;
using Mellatec.Web.Http;
using Mellatec.Web.Http.Filters;

namespace PelbeRex.AdminApi.Server.Controllers
{
    [WebApiAuthFilter]
    public class ExpressNoConfirmController : MellatecApiController
    {
        public OperResultValueResponse Post([FromBody] ExpressNoCofirmRequest req)
        {
            try
            {
                SignUtils<ExpressNoCofirmRequest> signUtils = new SignUtils<ExpressNoCofirmRequest>(req);
                signUtils.VerificationReq(req.Sign);
                MellatecIdentity identity = (MellatecIdentity)HttpContext.Current.User.Identity;
                int warehouseId = 0;
                int.TryParse(identity.Employee.WorkingWarehouseId.ToString(), out warehouseId);
                // WarehouseId must be set before OptionValue runs, because AQ1 is read from it. A
                // value sent by the client is replaced, and a working warehouse that cannot be
                // parsed gives 0.
                req.WarehouseId = warehouseId;
                byte warehouseTypeId = 0;
                byte.TryParse(identity.Employee.WarehouseTypeId.ToString(), out warehouseTypeId);
                LocalExpress localExpress = new LocalExpress();
                string options = OptionValue(req, 1L, "", "", warehouseTypeId);
                OperResultValueResponse result = localExpress.OperActionBusinessExpressForExpressNo(req.ExpressNo, options, req.Language);
                return result;
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<OperResultValueResponse>(ex);
            }
        }

        private string OptionValue(ExpressNoCofirmRequest model, long CreatedById, string CreatedByName, string PayByName, byte WarehouseTypeId)
        {
            string options = "1;";
            options += CommDataDealResult.SearchSplicingForSting("AQ1", model.WarehouseId.ToString(), 0);
            options += CommDataDealResult.SearchSplicingForSting("AQ20", model.Language, 0);
            return options;
        }
    }
}
