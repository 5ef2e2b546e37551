/*
 * Records confirmed box measurements for a shipment. After the request signature is checked, the
 * employee's username, the box dimensions, the total weight and the language are packed into one
 * options string. LocalExpress then receives that string together with the express id and the
 * action word "update". Failures, whether from reading the identity, the signature check or
 * LocalExpress, come back as an OperResultValueResponse through ApiUtils.FollowException.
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
    public class ExpressCofirmSizeController : MellatecApiController
    {
        public OperResultValueResponse Post([FromBody] ExpressCofirmSizeRequest req)
        {
            try
            {
                // The identity is read before the signature check here; a failed cast still ends
                // in the catch, just earlier.
                MellatecIdentity identity = (MellatecIdentity)HttpContext.Current.User.Identity;
                SignUtils<ExpressCofirmSizeRequest> signUtils = new SignUtils<ExpressCofirmSizeRequest>(req);
                signUtils.VerificationReq(req.Sign);
                LocalExpress localExpress = new LocalExpress();
                string options = OptionValue(req, identity.Employee.UserId, identity.Employee.Username, "");
                OperResultValueResponse result = localExpress.OperActionTypeStockOutCollectBoxes(req.ExpressId, "update", options, req.Language);
                return result;
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<OperResultValueResponse>(ex);
            }
        }

        private string OptionValue(ExpressCofirmSizeRequest model, long CreatedById, string CreatedByName, string PayByName)
        {
            // Each SearchSplicingForSting result is appended to this string, so the terms reach
            // LocalExpress in the order written below.
            string options = "1;";
            // AQ3 stores the employee's username, not the native name.
            options += CommDataDealResult.SearchSplicingForSting("AQ3", CreatedByName, 0);
            options += CommDataDealResult.SearchSplicingForSting("AQ4", model.BoxLength.ToString(), 0);
            options += CommDataDealResult.SearchSplicingForSting("AQ5", model.BoxLength.ToString(), 0);
            options += CommDataDealResult.SearchSplicingForSting("AQ6", model.BoxWidth.ToString(), 0);
            options += CommDataDealResult.SearchSplicingForSting("AQ7", model.BoxHeight.ToString(), 0);
            options += CommDataDealResult.SearchSplicingForSting("AQ8", model.TotalWeight.ToString(), 0);
            options += CommDataDealResult.SearchSplicingForSting("AQ20", model.Language, 0);
            return options;
        }
    }
}
