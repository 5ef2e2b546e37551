/*
 * Creates the main loading record: the request body and a lambda calling the inherited
 * loadCarManage.LoadCarOfAddMain are passed to BaseDeal, whose result is returned.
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
    public class LoadCarOfAddMainController : Transfer.TransferBaseController<LoadCarOfAddMainRequest, LoadCarOfAddMainResponse>
    {
        public LoadCarOfAddMainResponse Post([FromBody] LoadCarOfAddMainRequest req)
        {
            return BaseDeal(req, () =>
            {
                // The lambda returns the manager's response as is for BaseDeal to hand back.
                return loadCarManage.LoadCarOfAddMain(req);
            });
        }
    }
}
