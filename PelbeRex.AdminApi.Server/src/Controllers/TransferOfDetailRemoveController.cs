/*
 * Lists and deletes transfer detail removal entries. Get copies its query parameters into a
 * TransferOfDetailRemoveRequest and runs transferManage.GetTransferOfDetailRemove through
 * BaseDeal. Post runs DeleteTransferOfDetailRemove through BaseDeal after recording whether the
 * caller holds the TransferedDelete right.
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
    public class TransferOfDetailRemoveController : TransferBaseController<TransferOfDetailRemoveRequest, TransferOfDetailRemoveListResponse>
    {
        [ApiExplorerSettings(IgnoreApi = false)]
        public override TransferOfDetailRemoveListResponse Get(string apiName, string app_key, string language, string sign, string uniqueid, string PageSize, string PageIndex)
        {
            // uniqueid is parsed before BaseDeal runs, so a malformed value throws at this point;
            // a null page size or index converts to 0.
            TransferOfDetailRemoveRequest req = new TransferOfDetailRemoveRequest
            {
                ApiName = apiName,
                App_Key = app_key,
                Language = language,
                Sign = sign,
                UniqueId = Guid.Parse(uniqueid),

                PageSize = Convert.ToInt32(PageSize),
                PageIndex = Convert.ToInt32(PageIndex)
            };
            return BaseDeal(req, () =>
            {
                return transferManage.GetTransferOfDetailRemove(req);
            });
        }

        public TransferOfDetailRemoveListResponse Post([FromBody]TransferOfDetailRemoveRequest req)
        {
            return BaseDeal(req, () =>
            {
                // The TransferedDelete check sets SpecialRight on the request instead of stopping
                // the call, so DeleteTransferOfDetailRemove receives the flag either way.
                req.SpecialRight = adminManage.HasRights(identity.Rights, RightIds.TransferedDelete);//0009033-发运-查泡超时-删除;
                return transferManage.DeleteTransferOfDetailRemove(req);
            });
        }
    }
}
