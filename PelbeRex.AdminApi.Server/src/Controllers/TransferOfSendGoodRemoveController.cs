/*
 * Deletes a shipment from a transfer. Post hands the body-bound request and a deferred
 * transferManage.DeleteTransferOfSendGoodRemove call to BaseDeal, and adds or defaults no fields
 * here.
 */
using PelbeRex.AdminApi.Core;
using PelbeRex.AdminApi.Server.Controllers.Transfer;
using Mellatec.Api.Request.Admin.Transfer;
using Mellatec.Api.Response.Admin.Transfer;
using System.Web.Http;

namespace PelbeRex.AdminApi.Server.Controllers
{
    public class TransferOfSendGoodRemoveController : TransferBaseController<TransferOfSendGoodRemoveRequest, TransferOfSendGoodRemoveResponse>
    {
        /// <summary>
        /// 删除货件
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public TransferOfSendGoodRemoveResponse Post([FromBody] TransferOfSendGoodRemoveRequest req)
        {
            return BaseDeal(req, () => transferManage.DeleteTransferOfSendGoodRemove(req));
        }
    }
}
