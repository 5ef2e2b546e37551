/*
 * Reads and performs shipment transfers. Get looks up transfer information by BusinessNo, and Post
 * carries out a transfer from a JSON body. Each action hands its request and a deferred
 * transferManage call to BaseDeal from TransferBaseController.
 */
using PelbeRex.AdminApi.Core;
using PelbeRex.AdminApi.Server.Controllers.Transfer;
using System;
using System.Web.Http;
using Mellatec.Api.Request.Admin.Transfer;
using Mellatec.Api.Response.Admin.Transfer;
using System.Web.Http.Description;

namespace PelbeRex.AdminApi.Server.Controllers
{
    public class TransferOfMergeController : TransferBaseController<TransferOfMergeRequest, TransferOfMergeResponse>
    {
        /// <summary>
        /// 获取货件转运信息
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        [ApiExplorerSettings(IgnoreApi = false)]
        public override TransferOfMergeResponse Get(string apiName, string app_key, string language, string sign, string uniqueid, string BusinessNo)
        {
            // Guid.Parse runs before BaseDeal, so a missing or malformed uniqueid throws here.
            // BusinessNo is copied exactly as given.
            TransferOfMergeRequest req = new TransferOfMergeRequest
            {
                ApiName = apiName,
                App_Key = app_key,
                Language = language,
                Sign = sign,
                UniqueId = Guid.Parse(uniqueid),
                BusinessNo = BusinessNo
            };
            return BaseDeal(req, () => transferManage.GetTransferOfMerge(req));
        }

        /// <summary>
        /// 货件转运
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public TransferOfMergeResponse Post([FromBody]TransferOfMergeRequest req)
        {
            // The body-bound request goes to BaseDeal unchanged; unlike the Get action, this one
            // fills or defaults no fields.
            return BaseDeal(req, () => transferManage.TransferOfMerge(req));
        }
    }
}
