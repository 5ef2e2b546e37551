/*
 * Returns a paged list of stock-out check records for a GET with query-string parameters. After
 * signature verification it builds a filter string that starts with option id 1 and adds an MQ
 * entry for each optional field the client supplied. It then always adds the employee's working
 * warehouse as MQ2. Finally it calls LocalExpress.GetStockOutCheckInfoList, passing page size and
 * index as strings.
 */
using System.Web;
using System.Web.Http;
using PelbeRex.AdminApi.Core;
using Mellatec.Api.Request.Admin;
using Mellatec.Api.Response.Admin;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Security;
using Mellatec.Web.Http;
using Mellatec.Web.Http.Filters;
using PelbeRex.AdminApi.Core.Comm;
using Mellatec;

namespace PelbeRex.AdminApi.Server.Controllers
{
    [WebApiAuthFilter]
    public class StockOutCheckInfoListController : MellatecApiController
    {
        /// <summary>
        /// 取出库箱子记录列表
        /// </summary>
        /// <param name="model">条件</param>
        /// <returns>列表信息</returns>
        public StockOutCheckInfoListResponse GetStockOutCollectBoxesList([FromUri]StockOutCheckInfoListRequest model)
        {

            LocalExpress localExpress = new LocalExpress();
            SignUtils<StockOutCheckInfoListRequest> signUtil = new SignUtils<StockOutCheckInfoListRequest>(model);
            signUtil.VerificationReq(model.Sign);
            MellatecIdentity identity = (MellatecIdentity)HttpContext.Current.User.Identity;
            AdminManage manage = new AdminManage();
            int warehouseId = 0;
            int.TryParse(identity.Employee.WorkingWarehouseId.ToString(), out warehouseId);
            string information = "1;";//Optionid
            // Each optional filter is appended only when it is set; dates are formatted as
            // yyyy-MM-dd HH:mm:ss in 24-hour time.
            if (model.DateFrom != null)
            {
                information += CommDataDealResult.SearchSplicingForSting("MQ4", $"{model.DateFrom:yyyy-MM-dd HH:mm:ss}", 0);
            }
            if (model.DateTo != null)
            {
                information += CommDataDealResult.SearchSplicingForSting("MQ5", $"{model.DateTo:yyyy-MM-dd HH:mm:ss}", 0);
            }
            if (model.Language != null)
            {
                information += CommDataDealResult.SearchSplicingForSting("MQ7", model.Language, 0);
            }
            if (model.KeyWord != null)
            {
                information += CommDataDealResult.SearchSplicingForSting("MQ20", model.KeyWord, 0);
            }
            // MQ2 always comes from the identity's working warehouse, not the request, and is 0
            // when the employee has none; it is the only entry here appended with a final argument
            // of 1.
            information += CommDataDealResult.SearchSplicingForSting("MQ2", warehouseId.ToString(), 1);
            return localExpress.GetStockOutCheckInfoList(model.PageSize.ToString(), model.PageIndex.ToString(), information, "", model.Language);
        }
    }
}
