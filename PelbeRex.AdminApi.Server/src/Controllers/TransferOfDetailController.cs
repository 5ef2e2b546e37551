/*
 * Serves pages of transfer details over GET for callers passing the Transfered right filter. The
 * query-string values are copied into a TransferOfMoveWarehouseRequest, then the base controller's
 * BaseDeal runs transferManage.GetTransferOfDetail with it.
 */
using System;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Web.Http.Description;
using PelbeRex.AdminApi.Server.Controllers.Transfer;
using Mellatec;
using Mellatec.Api.Request.Admin.Transfer;
using Mellatec.Api.Response.Admin.Transfer;
using Mellatec.Security;
using Mellatec.Web.Http.Filters;

namespace PelbeRex.AdminApi.Server.Controllers
{
    [WebApiAuthFilter(RightIds.Transfered)]
    public class TransferOfDetailController : TransferBaseController<TransferOfMoveWarehouseRequest, TransferOfDetailResponse>
    {
        [ApiExplorerSettings(IgnoreApi = false)]
        public override TransferOfDetailResponse Get(string apiName, string app_key, string language, string sign, string uniqueid, string PageSize, string PageIndex, string RecordUniqueId)
        {
            // Guid.Parse throws on a missing or malformed uniqueid, and Convert.ToInt32 throws on
            // non-numeric page values, both before BaseDeal is entered; a null page value converts
            // to 0.
            TransferOfMoveWarehouseRequest req = new TransferOfMoveWarehouseRequest
            {
                ApiName = apiName,
                App_Key = app_key,
                Language = language,
                Sign = sign,
                UniqueId = Guid.Parse(uniqueid),

                PageSize = Convert.ToInt32(PageSize),
                PageIndex = Convert.ToInt32(PageIndex),
                RecordUniqueId = RecordUniqueId
            };
            return BaseDeal(req, () =>
            {
                return transferManage.GetTransferOfDetail(req);
            });
        }
    }
}
