/*
 * Handles shipping. Post records a shipment through transferManage.AddTransferOfSendGood, and Get
 * returns a paged shipment list for a storageId through transferManage.TransferOfSendGood. Both
 * calls are routed through BaseDeal.
 */
using PelbeRex.AdminApi.Core;
using PelbeRex.AdminApi.Server.Controllers.Transfer;
using Mellatec.Api.Request.Admin;
using Mellatec.Api.Request.Admin.Transfer;
using Mellatec.Api.Response.Admin;
using Mellatec.Api.Response.Admin.Transfer;
using System;
using System.Web.Http;
using System.Web.Http.Description;

namespace PelbeRex.AdminApi.Server.Controllers
{
    public class TransferOfSendGoodController : TransferBaseController<TransferOfSendGoodRequest, TransferOfSendGoodResponse>
    {
        /// <summary>
        /// 发货
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public TransferOfSendGoodResponse Post([FromBody]TransferOfSendGoodRequest req)
        {
            return BaseDeal(req, () => transferManage.AddTransferOfSendGood(req));
        }

        /// <summary>
        /// This Get is not marked override, unlike the Get actions in the other transfer
        /// controllers. It adds a bool IsShare, which model binding fills from the query string.
        /// </summary>
        public TransferOfSendGoodResponse Get(string apiName, string app_key, string language, string sign, string uniqueid, string PageSize, string PageIndex, string storageId, bool IsShare)
        {
            // int.Parse throws on a null or non-numeric storageId, whereas Convert.ToInt32 maps a
            // null page value to 0. All of this runs before BaseDeal.
            TransferOfSendGoodRequest req = new TransferOfSendGoodRequest
            {
                ApiName = apiName,
                App_Key = app_key,
                Language = language,
                Sign = sign,
                UniqueId = Guid.Parse(uniqueid),
                PageSize = Convert.ToInt32(PageSize),
                PageIndex = Convert.ToInt32(PageIndex),
                StorageId = int.Parse(storageId),
                IsShare = IsShare
            };
            return BaseDeal(req, () => transferManage.TransferOfSendGood(req));
        }
    }
}
