/*
 * Confirms a stock-out check record over POST. The handler verifies the signature and reads the
 * employee's warehouse type and working warehouse from the current identity. It overwrites the
 * request's WarehouseId with that working warehouse, then builds an option string with
 * OptionValue. That string, the record id and the collect serial number go to
 * LocalExpress.OperActionStockOutCheckInfo, whose response is returned; exceptions become an
 * OperResultValueResponse.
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
    public class StockOutCheckInfoConfirmController : MellatecApiController
    {
        /// <param name="req">开始接口参数</param>
        /// <returns>OperResultValueResponse</returns>
        public OperResultValueResponse Post([FromBody]StockOutCheckInfoConfirmRequest req)
        {
            try
            {
                MellatecIdentity identity = (MellatecIdentity)HttpContext.Current.User.Identity;
                AdminManage manage = new AdminManage();
                SignUtils<StockOutCheckInfoConfirmRequest> signUtil = new SignUtils<StockOutCheckInfoConfirmRequest>(req);
                signUtil.VerificationReq(req.Sign);
                byte warehouseTypeId = 0;
                // Parsing through ToString means a null WarehouseTypeId gives an empty string,
                // TryParse fails and warehouseTypeId stays 0.
                byte.TryParse(identity.Employee.WarehouseTypeId.ToString(), out warehouseTypeId);
                int warehouseId = 0;
                int.TryParse(identity.Employee.WorkingWarehouseId.ToString(), out warehouseId);
                // The working warehouse replaces whatever WarehouseId the client sent, so
                // OptionValue writes the employee's warehouse, or 0 when there is none, into AQ1.
                req.WarehouseId = warehouseId;
                LocalExpress localExpress = new LocalExpress();

                string optionValue = OptionValue(req, identity.Employee.UserId, identity.Employee.Username, "", warehouseTypeId);

                Guid? id = null;
                // A Guid.Empty id is mapped to null, so only a real record id is passed on.
                if (req.Id != Guid.Empty)
                {
                    id = req.Id;
                }
                else
                {
                    id = null;
                }
                OperResultValueResponse response = localExpress.OperActionStockOutCheckInfo(id, req.CollectSerialNo, optionValue, req.Language);

                return response;
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<OperResultValueResponse>(ex);
            }

        }
        /// <summary>
        /// Builds the option string starting with option id 1 and appends entries through
        /// SearchSplicingForSting in fixed order: AQ1 warehouse, AQ2 target warehouse, AQ3 creator
        /// id, AQ4 creator name, AQ5 customer code (an empty string from Post), AQ6 warehouse type,
        /// then AQ20 language.
        /// </summary>
        private string OptionValue(StockOutCheckInfoConfirmRequest model, long CreatedById, string CreatedByName, string CustomerCode, byte WarehouseTypeId)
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
