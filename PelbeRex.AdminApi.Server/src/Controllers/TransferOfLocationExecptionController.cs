/*
 * Handles a POST that runs transferManage.TransferOfLocationExecption through the BaseDeal wrapper
 * inherited from TransferBaseController. The controller is hidden from the API explorer, but
 * unlike the obsolete transfer controllers its Post is not marked NonAction.
 */
using PelbeRex.AdminApi.Server.Controllers.Transfer;
using Mellatec;
using Mellatec.Api.Request.Admin.Transfer;
using Mellatec.Api.Response.Admin.Transfer;
using Mellatec.Security;
using Mellatec.Web.Http.Filters;

namespace PelbeRex.AdminApi.Server.Controllers
{
    [System.Web.Http.Description.ApiExplorerSettings(IgnoreApi = true)]
    public class TransferOfLocationExecptionController : TransferBaseController<TransferOfLocationExecptionRequest, TransferOfLocationExecptionResponse>
    {
        public TransferOfLocationExecptionResponse Post([System.Web.Http.FromBody]TransferOfLocationExecptionRequest req)
        {
            return BaseDeal(req, () =>
            {
                return transferManage.TransferOfLocationExecption(req);
            });
        }
    }
}
