/*
 * Submits a status change for a shipment identified by its express number. Once the signature is
 * checked, the request's target warehouse is overwritten with the employee's working warehouse. An
 * options string is then built from that warehouse, the employee's id and username, a fixed status
 * value, the request's warehouse id, its verification code and type, and the language.
 * LocalExpress applies this to the business express status, and exceptions become an
 * OperResultValueResponse via ApiUtils.FollowException.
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
    public class ExpressDeliveryController : MellatecApiController
    {
        public OperResultValueResponse Post([FromBody] ExpressDeliveryRequest req)
        {
            try
            {
                SignUtils<ExpressDeliveryRequest> signUtil = new SignUtils<ExpressDeliveryRequest>(req);
                signUtil.VerificationReq(req.Sign);
                MellatecIdentity identity = (MellatecIdentity)HttpContext.Current.User.Identity;
                int warehouseId = 0;
                // Parsing the text form means a working warehouse value that is not a valid int
                // leaves warehouseId at 0 instead of throwing, because TryParse sets its out value
                // to 0 on failure.
                int.TryParse(identity.Employee.WorkingWarehouseId.ToString(), out warehouseId);
                // TargetWarehouseId must be set before OptionValue runs, because AQ1 is read from
                // it; any target sent by the client is replaced.
                req.TargetWarehouseId = warehouseId;
                LocalExpress localExpress = new LocalExpress();
                string options = OptionValue(req, identity.Employee.UserId, identity.Employee.Username, "");
                OperResultValueResponse result = localExpress.OperActionBusinessExpressStatus(req.ExpressNo, options, req.Language);
                return result;
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<OperResultValueResponse>(ex);
            }
        }

        private string OptionValue(ExpressDeliveryRequest model, long CreatedById, string CreatedByName, string CustomerCode)
        {
            string options = "1;";
            options += CommDataDealResult.SearchSplicingForSting("AQ1", model.TargetWarehouseId.ToString(), 0);
            options += CommDataDealResult.SearchSplicingForSting("AQ2", CreatedById.ToString(), 0);
            options += CommDataDealResult.SearchSplicingForSting("AQ3", CreatedByName, 0);
            // The status sent under AQ4 is a fixed value, never taken from the request.
            byte deliveryStatus = 20;
            options += CommDataDealResult.SearchSplicingForSting("AQ4", deliveryStatus.ToString(), 0);
            // AQ5 carries the warehouse id from the request body, while AQ1 carries the server-set
            // target warehouse.
            options += CommDataDealResult.SearchSplicingForSting("AQ5", model.WarehouseId.ToString(), 0);
            options += CommDataDealResult.SearchSplicingForSting("AQ8", model.VerificationCode.ToString(), 0);
            options += CommDataDealResult.SearchSplicingForSting("AQ9", model.VerificationType.ToString(), 0);
            options += CommDataDealResult.SearchSplicingForSting("AQ20", model.Language, 0);
            return options;
        }
    }
}
