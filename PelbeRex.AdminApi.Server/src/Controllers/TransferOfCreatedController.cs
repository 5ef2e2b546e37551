/*
 * Handles a POST that creates a transfer by running transferManage.TransferOfCreated inside the
 * BaseDeal wrapper inherited from TransferBaseController, which receives the request and the
 * operation as a delegate.
 */
using System.Net.Http;
using System.Web;
using System.Web.Http;
using PelbeRex.AdminApi.Server.Controllers.Transfer;
using Mellatec;
using Mellatec.Api.Request.Admin.Transfer;
using Mellatec.Api.Response.Admin.Transfer;
using Mellatec.Security;
using Mellatec.Web.Http.Filters;

namespace PelbeRex.AdminApi.Server.Controllers
{
    public class TransferOfCreatedController : TransferBaseController<TransferOfCreatedRequest, TransferOfCreatedResponse>
    {
        public TransferOfCreatedResponse Post([FromBody]TransferOfCreatedRequest req)
        {
            return BaseDeal(req, () =>
            {
                return transferManage.TransferOfCreated(req);
            });
        }
    }
}
