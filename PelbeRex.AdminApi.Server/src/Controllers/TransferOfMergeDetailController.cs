/*
 * Returns the paged item detail of a shipment transfer. It builds a TransferOfMergeDetailRequest
 * from query-string values and passes it to BaseDeal with a deferred
 * transferManage.TransferOfMergeDetail call.
 */
using PelbeRex.AdminApi.Core;
using PelbeRex.AdminApi.Server.Controllers.Transfer;
using Mellatec.Api.Request.Admin.Transfer;
using Mellatec.Api.Response.Admin;
using Mellatec.Api.Response.Admin.Transfer;
using System;
using System.Web.Http;
using System.Web.Http.Description;

namespace PelbeRex.AdminApi.Server.Controllers
{
    public class TransferOfMergeDetailController : TransferBaseController<TransferOfMergeDetailRequest, TransferOfMergeDetailResponse>
    {
        /// <summary>
        /// 获取货件转运货件详情
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        [ApiExplorerSettings(IgnoreApi = false)]
        public override TransferOfMergeDetailResponse Get(string apiName, string app_key, string language, string sign, string uniqueid, string PageSize, string PageIndex, string DetailUniqueId)
        {
            // Parsing runs outside BaseDeal: Guid.Parse throws on a null or malformed uniqueid,
            // and Convert.ToInt32 throws FormatException on non-numeric page values but yields 0
            // for null ones. DetailUniqueId stays a string.
            TransferOfMergeDetailRequest req = new TransferOfMergeDetailRequest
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
            return BaseDeal(req, () => transferManage.TransferOfMergeDetail(req));
        }
    }
}
