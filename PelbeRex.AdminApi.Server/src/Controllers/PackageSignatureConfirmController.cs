/*
 * Handles a POST that confirms the signature of a collected package. After the sign check,
 * OptionValue builds an option string from the request's warehouses, the employee's id and
 * username, an empty customer code and the language. LocalExpress.OperActionPackageSignature
 * applies that string to the CollectSerialNo. Only when the result's OkStaus is 0 is a second
 * option string built with key MQ8 and passed to GetOperAfterExpressModel. Unless an exception
 * occurs, the response is the signature step's result, whether or not the follow-up runs.
 */
using PelbeRex.AdminApi.Core;
using PelbeRex.AdminApi.Core.Comm;
using Mellatec.Api.Request.Admin;
using Mellatec.Api.Response.Admin;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Security;
using Mellatec.Web.Http;
using Mellatec.Web.Http.Filters;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Http;

namespace PelbeRex.AdminApi.Server.Controllers {
    /// <summary>
    /// 分拣打单签收页面
    /// </summary>
    [WebApiAuthFilter]
    public class PackageSignatureConfirmController : MellatecApiController {
        public OperResultValueResponse Post([FromBody] PackageSignatureConfirmRequest req) {            
            try {
                var signUtil = new SignUtils<PackageSignatureConfirmRequest>(req);
                //检验签名是否有效
                signUtil.VerificationReq(req.Sign);
                MellatecIdentity user = (MellatecIdentity)HttpContext.Current.User.Identity;
                LocalExpress localExpress = new LocalExpress();
                // Username, not NativeName, is passed as the creator name here, and the customer
                // code is empty.
                var option = OptionValue(req, user.Employee.UserId, user.Employee.Username,
                    "");
                OperResultValueResponse result = localExpress.OperActionPackageSignature(req.CollectSerialNo, option, req.Language);                   
                // An OkStaus of 0 is treated as success; any other value skips the follow-up.
                if (result.OkStaus == 0) {
                    //执行完揽件状态后添加通知信息

                    Guid requestUniqueId = Guid.NewGuid();
                    option = CommDataDealResult.SearchSplicingForSting("MQ8", req.CollectSerialNo);
                    // An exception from this follow-up goes to the catch, so the caller then gets
                    // the error response instead of the successful result.
                    List<OperAfterGetExpressModelResponse> modelList = localExpress.GetOperAfterExpressModel(requestUniqueId, option, "CollectBoxesForBusinessExpressModel", req.Language);
                }
                return result;
            } catch (Exception ex) {
                return ApiUtils.FollowException<OperResultValueResponse>(ex);
            }

        }

        private string OptionValue(PackageSignatureConfirmRequest model, long CreatedById, string CreatedByName, string CustomerCode) {
            // The string starts with "1;" and each SearchSplicingForSting call appends one keyed
            // value. Keys AQ1 to AQ5 and AQ20 carry, in that order, the source warehouse, target
            // warehouse, creator id, creator name, customer code and language.
            string option = "1;";

            option += CommDataDealResult.SearchSplicingForSting("AQ1", model.WarehouseId.ToString());
            option += CommDataDealResult.SearchSplicingForSting("AQ2", model.TargetWarehouseId.ToString());
            option += CommDataDealResult.SearchSplicingForSting("AQ3", CreatedById.ToString());
            option += CommDataDealResult.SearchSplicingForSting("AQ4", CreatedByName);
            option += CommDataDealResult.SearchSplicingForSting("AQ5", CustomerCode);
            option += CommDataDealResult.SearchSplicingForSting("AQ20", model.Language);
            return option;
        }
    }
}
