/*
 * Returns a page of shipments, filtered by an optional date range, language, keyword and status.
 * The search string starts with "1;" and gains one keyed term for each filter that is present. It
 * then always ends with the warehouse id and the warehouse type taken from the employee's
 * identity, and LocalExpress runs the paged query. There is no try/catch around this action, so an
 * exception leaves it without being turned into a response by ApiUtils.FollowException.
 */
using System.Web;
using System.Web.Http;
using PelbeRex.AdminApi.Core;
using PelbeRex.AdminApi.Core.Comm;
using Mellatec.Api.Request.Admin;
using Mellatec.Api.Response.Admin;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Security;
using Mellatec.Web.Http;
using Mellatec.Web.Http.Filters;

namespace PelbeRex.AdminApi.Server.Controllers
{
    [WebApiAuthFilter]
    public class ExpressListController : MellatecApiController
    {
        public ExpressListResponse GetExpressList([FromUri] ExpressListRequest model)
        {
            SignUtils<ExpressListRequest> signUtils = new SignUtils<ExpressListRequest>(model);
            signUtils.VerificationReq(model.Sign);
            MellatecIdentity identity = (MellatecIdentity)HttpContext.Current.User.Identity;
            byte warehouseTypeId = 0;
            // byte.TryParse fails on non-numeric text or values outside 0 to 255, which leaves
            // warehouseTypeId at 0.
            byte.TryParse(identity.Employee.WarehouseTypeId.ToString(), out warehouseTypeId);
            int warehouseId = 0;
            int.TryParse(identity.Employee.WorkingWarehouseId.ToString(), out warehouseId);
            LocalExpress localExpress = new LocalExpress();
            string search = "1;";
            // Dates are sent as text in yyyy-MM-dd HH:mm:ss form. A missing date adds no term,
            // leaving that end of the range open.
            if (model.DateFrom != null)
            {
                search += CommDataDealResult.SearchSplicingForSting("MQ4", string.Format("{0:yyyy-MM-dd HH:mm:ss}", model.DateFrom), 0);
            }
            if (model.DateTo != null)
            {
                search += CommDataDealResult.SearchSplicingForSting("MQ5", string.Format("{0:yyyy-MM-dd HH:mm:ss}", model.DateTo), 0);
            }
            if (model.Language != null)
            {
                search += CommDataDealResult.SearchSplicingForSting("MQ7", model.Language, 0);
            }
            if (model.KeyWord != null)
            {
                search += CommDataDealResult.SearchSplicingForSting("MQ20", model.KeyWord, 0);
            }
            // Status 100 is sent under MQ6 as "0"; any other value is sent as is, so 30 gives "30"
            // and 100 gives "0".
            if (model.ExpressStatuId != 100)
            {
                search += CommDataDealResult.SearchSplicingForSting("MQ6", model.ExpressStatuId.ToString(), 1);
            }
            else
            {
                search += CommDataDealResult.SearchSplicingForSting("MQ6", "0", 1);
            }
            // The warehouse term is always added and comes from the identity, never from the
            // request.
            search += CommDataDealResult.SearchSplicingForSting("MQ2", warehouseId.ToString(), 1);
            search += CommDataDealResult.SearchSplicingForSting("AQ8", warehouseTypeId.ToString(), 0);
            return localExpress.GetExpressList(model.PageSize.ToString(), model.PageIndex.ToString(), search, "", model.Language);
        }
    }
}
