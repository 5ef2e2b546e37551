/*
 * Ships the goods of a loading record. The body binds to LoadCarOfEditRequest, the same type the
 * edit endpoint uses, and BaseDeal receives a lambda that calls loadCarManage.LoadCarOfSendGood.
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
    public class LoadCarOfSendGoodController : Transfer.TransferBaseController<LoadCarOfEditRequest, LoadCarOfSendGoodResponse>
    {
        public LoadCarOfSendGoodResponse Post([FromBody] LoadCarOfEditRequest req)
        {
            return BaseDeal(req, () =>
            {
                // The response type differs from the edit endpoint even though the request type is
                // shared.
                return loadCarManage.LoadCarOfSendGood(req);
            });
        }



    }
}
