/*
 * Supplies the data for the new-loading-record page. BaseDeal from TransferBaseController receives
 * the request and a lambda that calls loadCarManage.LoadCarOfDetail, and its result becomes the
 * action's response.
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
/// <summary>
/// 5.	新增装车单页面显示
///     POST admin/load_car_of_detail/
/// </summary>
namespace PelbeRex.AdminApi.Server.Controllers
{
    public class LoadCarOfDetailController : Transfer.TransferBaseController<LoadCarOfDetailRequest, LoadCarOfDetailResponse>
    {
        public LoadCarOfDetailResponse Post([FromBody] LoadCarOfDetailRequest req)
        {
            // The generic arguments of the base class must match this request and response pair
            // for BaseDeal to type-check.
            return BaseDeal(req, () =>
            {
                return loadCarManage.LoadCarOfDetail(req);
            });
        }
    }
}
