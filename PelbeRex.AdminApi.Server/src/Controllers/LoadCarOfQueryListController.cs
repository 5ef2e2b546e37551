/*
 * Searches loading records page by page: the request body goes to BaseDeal in
 * TransferBaseController along with a lambda that calls loadCarManage.LoadCarOfQueryList, and
 * BaseDeal's return value becomes the response.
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
    /// 3. 搜索装车单列表 取代 LoadCarListController
    /// POST admin/load_car_of_query_list/  
    /// </summary>
    public class LoadCarOfQueryListController : Transfer.TransferBaseController<LoadCarOfQueryListRequest, LoadCarOfQueryListResponse>
    {
        public LoadCarOfQueryListResponse Post([FromBody] LoadCarOfQueryListRequest req)
        {
            // Unlike LoadCarListController, this class checks no rights codes itself.
            return BaseDeal(req, () =>
            {
                return loadCarManage.LoadCarOfQueryList(req);
            });
        }
    }
}
