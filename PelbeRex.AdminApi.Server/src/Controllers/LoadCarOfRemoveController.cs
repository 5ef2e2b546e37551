/*
 * Removes loads from a loading record by passing the request and a lambda over
 * loadCarManage.LoadCarOfRemove to the inherited BaseDeal and returning what it yields.
 */
using System.Web;
using System.Web.Http;
using Mellatec.Api.Request.Admin.Transfer;
using Mellatec.Api.Response.Admin.Transfer;
using Mellatec.Security;
using Mellatec.Web.Http;
using PelbeRex.AdminApi.Core;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Web.Http.Filters;
using System.Transactions;
using Mellatec.Api.Response.Admin;
using Mellatec.Api.Request.Admin;

namespace PelbeRex.AdminApi.Server.Controllers
{
    /// <summary>
    /// 12. 装车单删除装车
    /// POST admin/load_car_of_remove/  
    /// </summary>
    public class LoadCarOfRemoveController : Transfer.TransferBaseController<LoadCarOfRemoveRequest, LoadCarOfRemoveResponse>
    {
        public LoadCarOfRemoveResponse Post([FromBody] LoadCarOfRemoveRequest req)
        {
            // The lambda returns the manager's LoadCarOfRemoveResponse, which is the type that the
            // generic arguments bind BaseDeal to.
            return BaseDeal(req, () =>
            {
                return loadCarManage.LoadCarOfRemove(req);
            });
        }
    }
}
