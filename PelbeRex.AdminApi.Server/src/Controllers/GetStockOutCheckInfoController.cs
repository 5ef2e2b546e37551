/*
 * Fetches stock-out check information for one id, scoped to the employee's working warehouse.
 * After the signature is checked, a search string is built from the language, when present, and
 * the warehouse id. LocalExpress.GetStockOutCheckInfoModel receives the id, that string and the
 * language, and exceptions come back through ApiUtils.FollowException.
 */
using System;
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
    public class GetStockOutCheckInfoController : MellatecApiController
    {
        public StockOutCheckInfoModelResponse Post([FromBody] GetStockOutCheckInfoRequest model)
        {
            try
            {
                SignUtils<GetStockOutCheckInfoRequest> signUtils = new SignUtils<GetStockOutCheckInfoRequest>(model);
                signUtils.VerificationReq(model.Sign);
                MellatecIdentity identity = (MellatecIdentity)HttpContext.Current.User.Identity;
                int warehouseId = 0;
                // TryParse leaves warehouseId at 0 when the working warehouse text is not an int.
                int.TryParse(identity.Employee.WorkingWarehouseId.ToString(), out warehouseId);
                LocalExpress localExpress = new LocalExpress();
                string search = "";
                if (model.Language != null)
                {
                    search += CommDataDealResult.SearchSplicingForSting("MQ7", model.Language, 0);
                }
                search += CommDataDealResult.SearchSplicingForSting("MQ2", warehouseId.ToString(), 0);
                // A null Language skips MQ7 above but throws on ToString here, so the catch
                // returns it as an error response.
                return localExpress.GetStockOutCheckInfoModel(model.Id, search, model.Language.ToString());
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<StockOutCheckInfoModelResponse>(ex);
            }
        }
    }
}
