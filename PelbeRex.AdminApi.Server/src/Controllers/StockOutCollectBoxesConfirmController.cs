/*
 * Confirms collected boxes for stock-out over POST and calls
 * LocalExpress.OperActionStockOutCollectBoxes with the express number. The signature is verified,
 * and the employee's working warehouse and warehouse type are read from the current identity. An
 * option string built by OptionValue carries them, with the creator details, to the downstream
 * call. Exceptions are converted into an OperResultValueResponse.
 */
using System;
using System.Web;
using System.Web.Http;
using Mellatec.Api.Request.Admin;
using Mellatec.Api.Response.Admin;
using Mellatec.Portal.ApiClient.Helpers;
using PelbeRex.AdminApi.Core;
using Mellatec.Security;
using Mellatec.Web.Http;
using Mellatec.Web.Http.Filters;
using PelbeRex.AdminApi.Core.Comm;
using Mellatec;
using Mellatec.Api;

namespace PelbeRex.AdminApi.Server.Controllers
{
    /// <summary>
    /// POST接收
    /// </summary>
    [WebApiAuthFilter]
    public class StockOutCollectBoxesConfirmController : MellatecApiController
    {
        /// <param name="req">开始接口参数</param>
        /// <returns>OperResultValueResponse</returns>
        public OperResultValueResponse Post([FromBody]StockOutCollectBoxesConfirmRequest req)
        {
            try
            {
                MellatecIdentity identity = (MellatecIdentity)HttpContext.Current.User.Identity;
                SignUtils<StockOutCollectBoxesConfirmRequest> signUtil = new SignUtils<StockOutCollectBoxesConfirmRequest>(req);
                signUtil.VerificationReq(req.Sign);
                AdminManage manage = new AdminManage();
                int warehouseId = 0;
                int.TryParse(identity.Employee.WorkingWarehouseId.ToString(), out warehouseId);
                // The request's WarehouseId is overwritten with the working warehouse before
                // OptionValue reads it, so this assignment must stay ahead of the OptionValue
                // call; a null working warehouse becomes 0.
                req.WarehouseId = warehouseId;
                byte warehouseTypeId = 0;
                byte.TryParse(identity.Employee.WarehouseTypeId.ToString(), out warehouseTypeId);
                // The creator name here is the identity's DisplayName, whereas the check-info
                // confirm endpoint uses the employee's Username.
                string CreatedByName = identity.DisplayName;
                LocalExpress localExpress = new LocalExpress();

                string optionValue = OptionValue(req, identity.Employee.UserId, CreatedByName, "", warehouseTypeId);
                Guid? id = null;
                // Guid.Empty is passed on as null, so only a real record id reaches the downstream
                // call.
                if (req.Id != Guid.Empty)
                {
                    id = req.Id;
                }
                else
                {
                    id = null;
                }
                OperResultValueResponse response = localExpress.OperActionStockOutCollectBoxes(id, req.ExpressNo, optionValue, req.Language);

                return response;
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<OperResultValueResponse>(ex);
            }

        }
        /// <summary>
        /// Concatenates the option id prefix 1; with the AQ1 to AQ6 and AQ20 entries in fixed
        /// order; CustomerCode arrives as an empty string from Post.
        /// </summary>
        private string OptionValue(StockOutCollectBoxesConfirmRequest model, long CreatedById, string CreatedByName, string CustomerCode, byte WarehouseTypeId)
        {
            string information = "1;";//Optionid
            information += CommDataDealResult.SearchSplicingForSting("AQ1", model.WarehouseId.ToString(), 0);
            information += CommDataDealResult.SearchSplicingForSting("AQ2", model.TargetWarehouseId.ToString(), 0);
            information += CommDataDealResult.SearchSplicingForSting("AQ3", CreatedById.ToString(), 0);
            information += CommDataDealResult.SearchSplicingForSting("AQ4", CreatedByName, 0);
            information += CommDataDealResult.SearchSplicingForSting("AQ5", CustomerCode, 0);
            information += CommDataDealResult.SearchSplicingForSting("AQ6", WarehouseTypeId.ToString(), 0);
            information += CommDataDealResult.SearchSplicingForSting("AQ20", model.Language, 0);
            return information;
        }
    }
}
