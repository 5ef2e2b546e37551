/*
 * Handles a POST that sets a business express's status to halfWaybillPrinting and then notifies
 * customers. After the sign check, the employee's working warehouse id and warehouse type are read
 * with TryParse, falling back to 0. OptionValue packs them with the request's warehouses, the
 * employee and the target status into one option string.
 * LocalExpress.OperActionBusinessExpressStatus applies that string to the ExpressNo. When that
 * succeeds and the reported status is halfWaybillPrinting, GetOperAfterExpressModel is queried
 * with key MQ9. SendInfoForCustomer then runs for each returned model still in that status.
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
    /// 装箱判定接口
    /// </summary>
    [WebApiAuthFilter]
    public class PieceLabelConfimController : MellatecApiController {
        public OperResultValueResponse Post([FromBody] PieceLabelConfimRequest req) {
            try {
                var signUtil = new SignUtils<PieceLabelConfimRequest>(req);

                //检验签名是否有效
                signUtil.VerificationReq(req.Sign);
                MellatecIdentity user = (MellatecIdentity)HttpContext.Current.User.Identity;
                AdminManage manage = new AdminManage();
                int WorkingWarehouseId = 0; 
                // Reading the value through ToString and TryParse leaves 0 whenever the text is
                // not a valid int, such as an empty string.
                int.TryParse(user.Employee.WorkingWarehouseId.ToString(), out WorkingWarehouseId);
                byte WorkingWarehouseIdType = 0;
                byte.TryParse(user.Employee.WarehouseTypeId.ToString(), out WorkingWarehouseIdType);
                LocalExpress localExpress = new LocalExpress();
                // GetHashCode on an enum value yields its underlying integer, so statusId is the
                // numeric status written as text.
                string statusId = OperState_Status_Enum.halfWaybillPrinting.GetHashCode().ToString();
                string option = OptionValue(req, user.Employee.UserId, user.Employee.Username,
                    "", WorkingWarehouseId, statusId, WorkingWarehouseIdType);
                OperResultValueResponse result = localExpress.OperActionBusinessExpressStatus(req.ExpressNo, option, req.Language);
                // Both checks must hold. OkStaus 0 is taken as success, and the ExpressStatuId
                // comparison limits notifications to expresses that reached halfWaybillPrinting.
                if (result.OkStaus == 0 && result.ExpressStatuId== OperState_Status_Enum.halfWaybillPrinting.GetHashCode())
                {
                    //执行完拣货状态后添加通知信息
                    Guid requestUniqueId = Guid.NewGuid();
                    option = CommDataDealResult.SearchSplicingForSting("MQ9", req.ExpressNo);
                    List<OperAfterGetExpressModelResponse> modelList = localExpress.GetOperAfterExpressModel(requestUniqueId, option, "ExpressNoForBusinessExpressModel", req.Language);
                    // With an empty list nothing is sent.
                    if (modelList.Count > 0)
                    {
                        foreach (var item in modelList)
                        {
                            // Each model is checked again, so a model in any other status gets no
                            // customer message.
                            if (item.ExpressStatuId == OperState_Status_Enum.halfWaybillPrinting.GetHashCode())
                            {
                                // An exception from any send jumps to the catch. Later models are
                                // then not notified, and the caller receives the error response
                                // even though the status change already ran.
                                localExpress.SendInfoForCustomer(item.CustomerId, item.ExpressId, req.Language);
                            }
                        }
                    }
                }
                return result;
            } catch (Exception ex) {
                return ApiUtils.FollowException<OperResultValueResponse>(ex);
            }
        }

        private string OptionValue(PieceLabelConfimRequest model, long CreatedById, string CreatedByName
          , string CustomerCode, int WorkingWarehouseId, string StatusId, byte WorkingWarehouseIdType) {
            // The keys differ from the signature controller. AQ1 is the target warehouse, AQ2 and
            // AQ3 the creator id and name, AQ4 the status, AQ5 the source warehouse, AQ6 the
            // warehouse type and AQ20 the language.
            string option = "1;";

            option += CommDataDealResult.SearchSplicingForSting("AQ1", model.TargetWarehouseId.ToString());
            option += CommDataDealResult.SearchSplicingForSting("AQ2", CreatedById.ToString());
            option += CommDataDealResult.SearchSplicingForSting("AQ3", CreatedByName);
            option += CommDataDealResult.SearchSplicingForSting("AQ4", StatusId);
            option += CommDataDealResult.SearchSplicingForSting("AQ5", model.WarehouseId.ToString());
            option += CommDataDealResult.SearchSplicingForSting("AQ6", WorkingWarehouseIdType.ToString());
            option += CommDataDealResult.SearchSplicingForSting("AQ20", model.Language);
            return option;
        }
    }
}
