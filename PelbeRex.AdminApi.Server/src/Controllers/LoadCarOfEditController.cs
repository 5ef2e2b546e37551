/*
 * Edits a loading record by delegating to loadCarManage.LoadCarOfEdit inside a lambda, which is
 * passed with the request to the inherited BaseDeal.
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

namespace PelbeRex.AdminApi.Server.Controllers
{
    /// <summary>
    /// 8. 修改装车单
    /// POST admin/load_car_of_edit/  
    /// </summary>
    public class LoadCarOfEditController : Transfer.TransferBaseController<LoadCarOfEditRequest, LoadCarOfEditResponse>
    {
        public LoadCarOfEditResponse Post([FromBody] LoadCarOfEditRequest req)
        {
            // LoadCarOfSendGoodController also binds this request type, so changes to its fields
            // affect both endpoints.
            return BaseDeal(req, () =>
            {
                return loadCarManage.LoadCarOfEdit(req);
            });
        }
    }
}
