/*
 * Adds detail lines to a loading record by handing the request and a delegate that calls
 * loadCarManage.LoadCarOfAddDetail to the inherited BaseDeal, whose result is returned.
 */
using PelbeRex.AdminApi.Core;
using System.Web;
using System.Web.Http;
using Mellatec.Web.Http;
using Mellatec.Api.Request.Admin.Transfer;
using Mellatec.Api.Response.Admin.Transfer;
using Mellatec.Security;
using Mellatec.Web.Http.Filters;
using Mellatec.Portal.ApiClient.Helpers;

namespace PelbeRex.AdminApi.Server.Controllers
{
    public class LoadCarOfAddDetailController : Transfer.TransferBaseController<LoadCarOfAddDetailRequest, LoadCarOfAddDetailResponse>
    {
        public LoadCarOfAddDetailResponse Post([FromBody] LoadCarOfAddDetailRequest req)
        {
            // The manager call sits inside a lambda and runs only if BaseDeal invokes it.
            return BaseDeal(req, () =>
            {
                return loadCarManage.LoadCarOfAddDetail(req);
            });
        }
    }
}
