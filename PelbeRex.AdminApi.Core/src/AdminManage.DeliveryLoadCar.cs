/*
 * Load-car scanning for cross-border express orders, plus two helpers for print-warehouse lookup
 * and collect-package checks. LoadCar accepts either an order number or a box serial and resolves
 * it to a recent express order. It checks the order's status, pending handovers and freight
 * payment, then creates or reuses a stock-out card record. It marks the order as loaded, logs the
 * operation and saves everything with one SaveChanges call. All failures leave through exceptions
 * that the catch block turns into the returned response.
 */
using Loda.Framework.Rabbit;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using Mellatec.Api.Domain;
using Warehouse = Mellatec.Api.Domain.Warehouse;
using Mellatec.Api.Request.Admin;
using Mellatec.Api.Response;
using Mellatec.Api.Response.Admin;
using Mellatec.Data.SqlClient;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Server.Services.Contracts;
using Mellatec.Utilities;

namespace PelbeRex.AdminApi.Core
{
    public partial class AdminManage
    {
        #region 装车操作
        /// <summary>
        /// 装车操作
        /// </summary>
        /// <param name="orderNo"></param>
        /// <param name="recordId"></param>
        /// <param name="wareId"></param>
        /// <param name="userId"></param>
        /// <param name="userName"></param>
        /// <param name="language"></param>
        /// <returns></returns>
        public LoadCarResponse LoadCar(string orderNo, Guid? recordId, int wareId, long userId, string userName, string language)
        {
            var response = new LoadCarResponse();
            try
            {
                // The context is disposed at the end of the block, so the card, the status change
                // and the operation record are all written by the single SaveChanges below; any
                // exception thrown before it means none of them are saved.
                using (var db = new Mellatec.Data.SqlClient.ErpEntities())
                {
                    if (string.IsNullOrEmpty(orderNo))
                    {
                        throw new Mellatec.MellatecException(100, (int)ResMessage.XLabel_AbroadStockOutCardRecord, (int)ResMessage.HouseException_ArgumentError, language);
                    }

                    // Only orders created within the last eight months, by local server time, are
                    // found by the lookup below.
                    DateTime limiteDate = DateTime.Now.AddMonths(-8);

                    #region 小包条码扫描

                    var isBox = false;

                    // A value without "P" is treated as a possible box serial. It is only swapped
                    // for an order number when the box is a distribution box with a stock-out
                    // entry that has no target warehouse.
                    if (!orderNo.Contains("P"))
                    {
                        var box = db.DistributionServiceBoxes.FirstOrDefault(p => p.BoxSerialNo == orderNo);
                        if (null != box)
                        {
                            var stockOutBox = db.StockOutBoxes.FirstOrDefault(p => p.BoxSerialNo == orderNo && p.TargetWarehouseId == null);

                            if (null != stockOutBox)
                            {
                                // A box flagged as needing freight must already have a payment
                                // time; otherwise the scan is rejected before any order lookup.
                                if (stockOutBox.IsNeedPayFreight)
                                {
                                    if (!stockOutBox.PayFreightOn.HasValue)
                                    {
                                        throw new Mellatec.MellatecException(100, (int)ResMessage.XLabel_AbroadStockOutCardRecord, (int)ResMessage.XLabel_AbroadStockOutCardRecord_AbroadStockOutCard_LoadCar_YunFeiNotReceiv, language);
                                    }
                                }
                                // The box is mapped to the first express order holding it that is
                                // not Finish. When such an order exists, isBox lets the scan
                                // through the status gate below even if the order is not at its
                                // destination.
                                orderNo = (from a in db.TransnationalExpressOrders
                                           join b in db.TransnationalExpressOrderItems
                                               on a.TransnationalId equals b.TransnationalId
                                           where b.BoxId == stockOutBox.BoxId
                                           && a.StatuId != (int)TransnationalExpressOrderStatus.Finish
                                           select a.OrderNo).FirstOrDefault();

                                if (!String.IsNullOrEmpty(orderNo))
                                {
                                    isBox = true;
                                }
                            }
                        }
                    }
                    #endregion

                    var expressOrder = db.TransnationalExpressOrders.FirstOrDefault(p => p.OrderNo == orderNo && p.CreatedOn >= limiteDate);

                    if (null == expressOrder)
                    {
                        throw new Mellatec.MellatecException(300, (int)ResMessage.Zww_PelbeRexWms, (int)ResMessage.xlabel_qingxian, language, orderNo, 6);
                    }

                    // An order already in LoadCart state is rejected, which keeps one order from
                    // being attached to a second card.
                    if (expressOrder.StatuId == (int)TransnationalExpressOrderStatus.LoadCart)
                    {
                        throw new Exception("请勿重复扫描装车");
                    }

                    Guid _recordId;
                    // Normal scans must find the order at Reachaddress or ReceivePart. In that
                    // case, a first handover (首次交接) that is still open blocks loading until that
                    // handover is confirmed. Only Finished, ConfrimException and AffirmHandover
                    // count as closed.
                    if (expressOrder.StatuId == (int)TransnationalExpressOrderStatus.Reachaddress || expressOrder.StatuId == (int)TransnationalExpressOrderStatus.ReceivePart) //到达目的地
                    {


                        var check = db.TransnationalOrderOperationRecords.FirstOrDefault(p => p.TransnationalId == expressOrder.TransnationalId && p.TypeId == (int)TransnationalOrderOperationType.首次交接);
                        if (null != check)
                        {
                            var handOver = db.TransnationalOrder2PickingHandOvers.FirstOrDefault(p => p.UniqueId == check.BusinessId);
                            if (handOver != null && handOver.StatuId != (byte)PickingHandOverStatus.Finished && handOver.StatuId != (byte)PickingHandOverStatus.ConfrimException && handOver.StatuId != (byte)PickingHandOverStatus.AffirmHandover)
                            {
                                throw new Exception("该配送单已经发起过交接，请先操作交接单确认再次操作装箱");
                            }
                        }

                    }
                    else if (!isBox)
                    {
                        throw new Mellatec.MellatecException(300, (int)ResMessage.Zww_PelbeRexWms, (int)ResMessage.xlabel_ZYD_NOT_C_ERROR, language, orderNo);
                    }

                    // A fresh id is used when no recordId is passed in. With a recordId, the id is
                    // replaced by the existing card's id, so every scan with that recordId
                    // attaches orders to one card.
                    _recordId = Guid.NewGuid();

                    #region  记录核实
                    if (!recordId.HasValue)
                    {
                        var card = new AbroadStockOutCardRecord();
                        response.RecordId = _recordId;
                        card.UniqueId = _recordId;
                        // The serial number is taken from the database sequence helper keyed by
                        // table and column, not generated locally.
                        card.SerialNo = Mellatec.Data.SqlClient.DB.GetSequenceNo<string>("AbroadStockOutCardRecords", "SerialNo");
                        card.WarehouseId = wareId;
                        card.CreatedOn = DateTime.Now;
                        card.CreatedById = userId;
                        card.CreatedByName = userName;
                        card.ModifiedOn = DateTime.Now;
                        card.ModifiedById = userId;
                        card.ModifiedByName = userName;
                        card.StartingTime = DateTime.Now;
                        card.CardTypeId = (byte)ScanCardType.UnusualExpressOrder;
                        card.StatuId = (byte)AbroadStockOutCardRecordStatus.AbroadStockOutCard_Generate;

                        db.AbroadStockOutCardRecords.AddObject(card);
                    }
                    else
                    {
                        var card = db.AbroadStockOutCardRecords.FirstOrDefault(p => p.UniqueId == recordId);
                        if (card == null)
                        {
                            throw new Mellatec.MellatecException(300, (int)ResMessage.Zww_PelbeRexWms, (int)ResMessage.XLabel_AbroadStockOutCardRecord_AbroadStockOutCard_NotExit, language);
                        }
                        _recordId = card.UniqueId;
                    }


                    #endregion

                    // The order and the operation record are only changed in memory here. They
                    // reach the database only if the freight check below passes and SaveChanges
                    // succeeds.
                    expressOrder.StatuId = (byte)TransnationalExpressOrderStatus.LoadCart;
                    expressOrder.RecordId = _recordId;
                    var model = new TransnationalOrderOperationRecord()
                    {
                        UniqueId = Guid.NewGuid(),
                        TransnationalId = expressOrder.TransnationalId,
                        TypeId = (byte)TransnationalOrderOperationType.LoadCart,
                        OperationTime = DateTime.Now,
                        OperationById = userId,
                        OperationByName = userName,
                    };

                    //WMS交接单自动确认对接
                    AskAHandoverPickHandover(expressOrder.TransnationalId, false, userId, userName, language);

                    #region 运费付款验证
                    // This covers every box on the order, not just a scanned one. Any box that has
                    // a positive freight amount due and no payment time blocks the load.
                    var boxIds = db.TransnationalExpressOrderItems.Where(p => p.TransnationalId == expressOrder.TransnationalId && p.BoxId != null).Select(p => p.BoxId).ToList();
                    if (boxIds.Count > 0)
                    {
                        var stockOut = db.StockOutBoxes.FirstOrDefault(p => boxIds.Contains(p.BoxId) && p.ShouldIncomeCN2THFreightAmount > 0 && p.PayFreightOn == null);
                        if (null != stockOut)
                        {
                            throw new Mellatec.MellatecException(100, (int)ResMessage.XLabel_AbroadStockOutCardRecord, (int)ResMessage.XLabel_AbroadStockOutCardRecord_AbroadStockOutCard_LoadCar_YunFeiNotReceiv, language);
                        }
                    }
                    #endregion

                    db.TransnationalOrderOperationRecords.AddObject(model);
                    // A zero change count is treated as failure. On success, the returned response
                    // is rebuilt from the card's saved details.
                    if (db.SaveChanges() > 0)
                    {
                        response = GetLoadCartDetails(_recordId, language);
                    }
                    else
                    {
                        throw new Mellatec.MellatecException(300, (int)ResMessage.Zww_PelbeRexWms, (int)ResMessage.xlabel_AbroadStockOutCard_LoadCar_F, language);
                    }
                }
            }
            catch (Exception _ex)
            {
                // Every exception, including argument, status and freight errors, is converted
                // into a LoadCarResponse rather than rethrown.
                return _ex.FollowException<LoadCarResponse>();
            }
            return response;
        }
        #endregion

        #region 拿取打印仓库
        /// <summary>
        /// 拿取打印仓库
        /// </summary>
        /// <param name="target_ware_id"></param>
        /// <returns></returns>
        public Warehouse GetPrintWarehouseNameNew(int target_ware_id)
        {
            // When nothing is cached and the procedure returns no rows, this empty Warehouse is
            // returned and nothing is cached, so the next call queries again.
            Warehouse warehouse = new Warehouse();
            ICenterCacheService cache = Mellatec.Kernel.GetService<ICenterCacheService>();
            // Each warehouse id has its own key. For example, id 12 gives "PrintWarehouseId:12".
            string key = "PrintWarehouseId:" + target_ware_id;
            if (cache.Contains(key))
            {
                warehouse = cache.GetObject<Warehouse>(key);
            }
            else
            {
                var pars = new SqlParameter[]{
                new SqlParameter("@WareId", target_ware_id)
                };
                var ds = Mellatec.Data.SqlClient.DB.GetData(Mellatec.Data.SqlClient.DB.DataBase.SqlServer_ERP, "dbo.GetWarehouseInfoByWareId", pars);
                if (ds.Rows.Count > 0)
                {
                    // The id is read through its string form. Both the code and the English name
                    // come from PrintEnName, and Consignee comes from WareGroupCode.
                    warehouse.WarehouseId = int.Parse(ds.Rows[0]["WarehouseId"].ToString());
                    warehouse.WarehouseName = ds.Rows[0]["PrintCnName"].ToString();
                    warehouse.WarehouseEnName = ds.Rows[0]["PrintEnName"].ToString();
                    warehouse.WarehouseCode = ds.Rows[0]["PrintEnName"].ToString();
                    warehouse.Consignee = ds.Rows[0]["WareGroupCode"].ToString();
                    // Unboxing with (byte) requires the column value to be a byte; any other
                    // stored type throws InvalidCastException.
                    warehouse.WarehouseTypeId = (byte)ds.Rows[0]["WarehouseTypeId"];

                    // The entry expires 15 hours after it was written, so later changes to the
                    // warehouse row appear only after expiry.
                    cache.SetObject(key, warehouse, DateTime.Now.AddHours(15));
                }
            }
            return warehouse;
        }
        #endregion

        #region 验证大客户集包
        /// <summary>
        /// 验证大客户集包
        /// </summary>
        private bool CheckVipCollect(Mellatec.Data.SqlClient.ErpEntities db, Guid collect_id, bool is_abroad, bool check_sign = false)
        {
            // The check passes only by returning true; every failed condition throws, so callers
            // never see false.
            var receiveRecord = db.StockOutCollect2ReceiveRecords.FirstOrDefault(p => p.CollectUniqueId == collect_id);
            if (null != receiveRecord)
            {
                // The non-short-circuit & still gives true only when both flags are true. The
                // sign-in scan is therefore required only for abroad checks that ask for it, and
                // the check_sign default of false skips it.
                if (is_abroad & check_sign)
                {
                    //海外每个地区需要做自己的入仓扫描
                    if (!receiveRecord.SignInOn.HasValue)
                    {
                        throw new Exception("该集包需要操作E仓入库");
                    }
                }
                // Freight payment is required whenever a receive record exists, whatever the
                // flags.
                if (!receiveRecord.PayFreightOn.HasValue)
                {
                    throw new Exception("集包未扣费不能装车");
                }
            }
            else
            {
                // A collect package with no receive record is rejected outright as unquoted and
                // uncharged.
                throw new Exception("集包未报价，未扣费不能装车");
            }

            return true;
        }
        #endregion
    }

    
}
