/*
 * Sends a sales loading record back by giving BaseDeal the request and a lambda that calls
 * loadCarManage.LoadCarOfReturn, then returns BaseDeal's result.
 */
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
/// <summary>
/// 销售装车单退回  
///     POST admin/load_car_of_return/
/// </summary>
namespace PelbeRex.AdminApi.Server.Controllers
{
    public class LoadCarOfReturnController : Transfer.TransferBaseController<LoadCarOfReturnRequest, LoadCarOfReturnResponse>
    {
        public LoadCarOfReturnResponse Post([FromBody] LoadCarOfReturnRequest req)
        {
            // The request goes to BaseDeal directly and, captured by the lambda, to the manager.
            return BaseDeal(req, () =>
            {
                return loadCarManage.LoadCarOfReturn(req);
            });
        }
    }
}
