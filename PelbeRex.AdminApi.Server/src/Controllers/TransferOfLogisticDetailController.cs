/*
 * Serves the paged second-level detail of a logistics transfer. The Get action copies its
 * query-string values into a TransferOfLogisticDetailRequest and passes that request to BaseDeal,
 * together with a deferred call to transferManage.TransferOfLogisticDetail.
 */
using PelbeRex.AdminApi.Core;
using PelbeRex.AdminApi.Server.Controllers.Transfer;
using Mellatec.Api.Request.Admin.Transfer;
using Mellatec.Api.Response.Admin;
using System;
using System.Web.Http;
using Mellatec.Web.Http.Filters;
using Mellatec.Api.Request.Admin;
using Mellatec.Api.Response.Admin.Transfer;
using System.Web.Http.Description;

namespace PelbeRex.AdminApi.Server.Controllers
{
    public class TransferOfLogisticDetailController : TransferBaseController<TransferOfLogisticDetailRequest, TransferOfLogisticDetailResponse>
    {
        /// <summary>
        /// 获取物流转运二级明细
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        [ApiExplorerSettings(IgnoreApi = false)]
        public override TransferOfLogisticDetailResponse Get(string apiName, string app_key, string language, string sign, string uniqueid, string PageSize, string PageIndex, string DetailUniqueId)
        {
            // Guid.Parse and Convert.ToInt32 run here, before BaseDeal is called, so a malformed
            // uniqueid or a non-numeric page value throws at this point. Convert.ToInt32 turns a
            // null PageSize or PageIndex into 0 rather than throwing.
            TransferOfLogisticDetailRequest req = new TransferOfLogisticDetailRequest
            {
                ApiName = apiName,
                App_Key = app_key,
                Language = language,
                Sign = sign,
                UniqueId = Guid.Parse(uniqueid),
                PageSize = Convert.ToInt32(PageSize),
                PageIndex = Convert.ToInt32(PageIndex),
                DetailUniqueId = DetailUniqueId
            };
            return BaseDeal(req, () => transferManage.TransferOfLogisticDetail(req));
        }
    }
}
