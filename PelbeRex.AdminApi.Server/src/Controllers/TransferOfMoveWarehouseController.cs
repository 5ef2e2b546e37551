/*
 * Handles transit stock movement. Post stamps the request with the device and dispatches on
 * TransferType, either to a transit transfer or to a transit outbound shipment. Get returns the
 * paged outbound shipment detail for a record. Both actions pass a request and a deferred
 * transferManage call to BaseDeal.
 */
using PelbeRex.AdminApi.Core;
using PelbeRex.AdminApi.Server.Controllers.Transfer;
using Mellatec.Api.Request.Admin;
using Mellatec.Api.Request.Admin.Transfer;
using Mellatec.Api.Response.Admin;
using Mellatec.Api.Response.Admin.Transfer;
using System;
using System.Web.Http;
using Mellatec.Web.Http.Filters;
using System.Web.Http.Description;
using Mellatec;

namespace PelbeRex.AdminApi.Server.Controllers
{
    [WebApiAuthFilter(44)]
    public class TransferOfMoveWarehouseController : TransferBaseController<TransferOfMoveWarehouseRequest, TransferOfMoveWarehouseResponse>
    {
        /// <summary>
        /// 中转库存转移-中转转移,中转出库，发货
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public TransferOfMoveWarehouseResponse Post([FromBody]TransferOfMoveWarehouseRequest req)
        {
            // DeviceId is overwritten from GetDevice before BaseDeal runs, so any DeviceId sent in
            // the body is replaced.
            req.DeviceId = GetDevice;
            return BaseDeal(req, () =>
             {
                 if (req.TransferType == 10) //中转转移
                 {
                     return transferManage.AddTransferOfMoveWarehouse(req);
                 }
                 else if (req.TransferType == 5) //中转出库，发货
                 {
                     return transferManage.AddTransferOfDetail(req);
                 }
                 else
                 {
                     // Any other TransferType, for example 7, reaches this throw inside the
                     // delegate. The exception is therefore raised from within BaseDeal, not
                     // before BaseDeal is called.
                     throw new MellatecException("请选择正确的中转类型");
                 }
             });
        }

        /// <summary>
        /// 获取中转出库发货详情
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        [ApiExplorerSettings(IgnoreApi = false)]
        public override TransferOfMoveWarehouseResponse Get(string apiName, string app_key, string language, string sign, string uniqueid, string PageSize, string PageIndex, string RecordUniqueId)
        {
            // Guid.Parse and Convert.ToInt32 run before BaseDeal, so a bad uniqueid or bad paging
            // values throw here. RecordUniqueId is passed through as a string.
            TransferOfMoveWarehouseRequest req = new TransferOfMoveWarehouseRequest
            {
                ApiName = apiName,
                App_Key = app_key,
                Language = language,
                Sign = sign,
                UniqueId = Guid.Parse(uniqueid),
                PageSize = Convert.ToInt32(PageSize),
                PageIndex = Convert.ToInt32(PageIndex),
                RecordUniqueId = RecordUniqueId
            };
            return BaseDeal(req, () => transferManage.GetTransferOfMoveWarehouse(req));
        }
    }
}
