/*
 * Handles vehicle loading for outbound loading records (AbroadStockOutCardRecord). It scans
 * transfer items onto a record, confirms the record's departure, and loads pickup handover orders
 * onto a record. Each method opens its own ErpEntities context, stages all inserts and updates in
 * it, and commits with a single SaveChanges call, so an exception thrown before that call leaves
 * none of the staged rows written. A loading record is created on the first scan or found by the
 * recordId the caller passes back. LoadCarByTran keeps linking items to a record until
 * TransferConfirmStockOutOn stamps its StockOutOn; after that LoadCarByTran refuses the record.
 * Every method catches all exceptions and returns the response that ApiUtils.FollowException
 * builds from them.
 */
using System;
using System.Linq;
using PelbeRex.AdminApi.Core;
using PelbeRex.AdminApi.Core.Dto;
using System.Data.Entity;
using Mellatec.Data.SqlClient;
using Mellatec;
using Mellatec.Api.Response;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Utilities;
using Mellatec.Data.Passport.SqlClient;
using System.Security.Cryptography;




using System.Data;
using Mellatec.Trace.ServerSide;
using PelbeRex.Wms.Core;
using Mellatec.Api.Domain;
using Loda.Framework.Rabbit;


using Mellatec.Api.Request.Admin;
using Mellatec.Server.Services;
using Newtonsoft.Json;
using Aliyun.OSS;
using Aliyun.Acs.Core.Http;
using Aliyun.Acs;
using Mellatec.Api.Response.Admin;
using System.ComponentModel.Design;

using CollectTypes = PelbeRex.AdminApi.Core.Dto.CollectTypes;


using Newtonsoft.Json.Serialization;
using System.Net.Mail;
using System.Runtime.InteropServices;

namespace PelbeRex.AdminApi.Core
{
    public partial class AdminManage
    {
        #region 中转件
            /// <summary>
            /// 中转件装车
            /// </summary>
            public Mellatec.Api.Response.Admin.TransferLoadDetailResponse LoadCarByTran(string orderNo, byte wareTypeId, Guid? recordId, long storageId, long userId, string userName, string language)
            {
                // Resolves orderNo against four sources in turn: a collect box serial, a printed
                // box or printed collect number, a box with no target warehouse, and finally a
                // transnational express order from the last six months. The first match is linked
                // to a TransferOfDetail loading record through a StockOutCollect2AbroadCardRecords
                // row. The first item scanned onto a new record fixes the record's target
                // warehouse, and later items must share it.
                Mellatec.Api.Response.Admin.TransferLoadDetailResponse response = new Mellatec.Api.Response.Admin.TransferLoadDetailResponse();
                // Declared outside the try so the catch block can read it. It is set just before
                // each duplicate-link exception, so the caller gets TipCode 2 instead of 3.
                bool alreadyLoaded = false;
            try
            {
                // The target warehouse the record is bound to. It is read from an existing record
                // or taken from the first item scanned onto a new one, and is written to a new
                // record just before saving.
                int? targetWarehouseId = null;
                using (var erpContext = new ErpEntities())
                {

                      // The storage's warehouse becomes a new record's WarehouseId. The
                      // express-order branch also uses it for its sign-in requirement and its
                      // per-warehouse duplicate check.
                      var storage = erpContext.Storages.FirstOrDefault(p=>p.StorageId== storageId);
                    if(storage==null)
                    {
                        throw new Exception("未找到库区信息");
                    }
                    var warehouseId = storage.WarehouseId;
                    // A fresh id is generated up front and replaced by recordId when one is given.
                    // Every link row below uses cardRecordId as its RecordId.
                    var cardRecordId = Guid.NewGuid();
                    var record = new AbroadStockOutCardRecord();
                    var isInsert = false;
                    if (recordId.HasValue)
                    {
                        cardRecordId = recordId.Value;
                        // Only records of card type TransferOfDetail match, so a recordId that
                        // belongs to a pickup loading record is reported as not found here.
                        record = erpContext.AbroadStockOutCardRecords.FirstOrDefault(p => p.UniqueId == cardRecordId && p.CardTypeId == (byte)Mellatec.Api.Enums.CardType.TransferOfDetail);
                        if (record == null)
                        {
                            throw new Exception("未找到中转件记录");
                        }
                        // A record whose StockOutOn was stamped by TransferConfirmStockOutOn is
                        // closed to further scans.
                        if (record.StockOutOn != null)
                        {
                            throw new Exception("中转件已经发货，请勿操作扫描集包入单动作了");
                        }
                        // .Value throws InvalidOperationException if the stored record has no
                        // TargetWarehouseId. The catch turns that into a TipCode 3 response.
                        targetWarehouseId = record.TargetWarehouseId.Value;
                    }
                    else
                    {
                        // The new record is only staged in the context. If any check below throws,
                        // it is never saved, and the next scan without a recordId starts another
                        // record.
                        isInsert = true;
                        record.UniqueId = cardRecordId;
                        // The serial comes from the ZhuanSerialNo sequence, not from the SerialNo
                        // sequence that LoadCarByPickOrder uses for its records.
                        record.SerialNo = DB.GetSequenceNo<string>("AbroadStockOutCardRecords", "ZhuanSerialNo");
                        record.WarehouseId = warehouseId;
                        record.CreatedOn = DateTime.Now;
                        record.CreatedById = userId;
                        record.CreatedByName = userName;
                        record.ModifiedOn = DateTime.Now;
                        record.ModifiedById = userId;
                        record.ModifiedByName = userName;
                        record.StatuId = (byte)AbroadStockOutCardRecordStatus.CreateCard;

                        record.CardTypeId = (byte)Mellatec.Api.Enums.CardType.TransferOfDetail;
                        record.StorageId = storageId;
                        erpContext.AbroadStockOutCardRecords.AddObject(record);
                    }
        
                    // Branch 1: orderNo is a collect box serial number. .Value on the collect's
                    // TargetWarehouseId throws if that field is empty, and the catch reports it
                    // with TipCode 3.
                    var collect = erpContext.StockOutCollectBoxes.FirstOrDefault(p => p.CollectSerialNo == orderNo);
                    if (collect != null)
                    {
                            //目的仓是否是E仓
                            var isVipWarehouse = false;
                            // The VIP flag is set when the target warehouse has type 中转仓 or
                            // 国内分拨中心. Either that flag or a non-empty VipCode triggers
                            // CheckVipCollect, which receives the flag and, in this branch only, a
                            // trailing true argument.
                            var ware = GetPrintWarehouseNameNew(collect.TargetWarehouseId.Value);
                            if (ware != null)
                            {
                                if (ware.WarehouseTypeId == (int)WarehouseTypeEnums.中转仓 || ware.WarehouseTypeId == (int)WarehouseTypeEnums.国内分拨中心)
                                {
                                    isVipWarehouse = true;
                                }
                            }
                            if (!isInsert)
                            {
                                // Example: an existing record bound to warehouse 12 rejects a
                                // collect targeting warehouse 15. On a new record, the collect's
                                // target becomes the record's target instead.
                                if (targetWarehouseId != collect.TargetWarehouseId)
                                {
                                    throw new Exception("该集包的目标仓不一致，不能一起中转装车");
                                }
                            }
                            else
                            {
                                targetWarehouseId = collect.TargetWarehouseId.Value;
                            }

                            if (!string.IsNullOrEmpty(collect.VipCode) || isVipWarehouse)
                            {
                                CheckVipCollect(erpContext, collect.UniqueId, isVipWarehouse, true);
                            }
                            // Collect links use TypeId 1. An existing link of that type for this
                            // collect, on any loading record, blocks a second load.
                            var collectCard = erpContext.StockOutCollect2AbroadCardRecords.FirstOrDefault(p => p.CollectUniqueId == collect.UniqueId && p.TypeId == 1);
                            if(collectCard!=null)
                            {
                                alreadyLoaded = true;
                                throw new Exception("该集包已装车,请勿重复装车");

                            }
                            var collect2AbroadCardRecord = new StockOutCollect2AbroadCardRecords()
                            {
                                UniqueId = Guid.NewGuid(),
                                RecordId = cardRecordId,
                                CollectUniqueId = collect.UniqueId,
                                CreatedById = userId,
                                CreatedByName = userName,
                                CreatedOn = DateTime.Now,
                                ModifiedById = userId,
                                ModifiedByName = userName,
                                ModifiedOn = DateTime.Now,
                                DeletionStateCode = 0,
                                TypeId = 1
                            };
                            erpContext.StockOutCollect2AbroadCardRecords.AddObject(collect2AbroadCardRecord);

                    }
                    else
                    {
                        // Branch 2: orderNo matches a printed box number or a printed collect
                        // number. The link and its duplicate check are keyed by the printed-box
                        // row's UniqueId, not by the StockOutBox behind it.
                        var printBox = erpContext.StockInOrderPrintBoxDetails.FirstOrDefault(p => p.PringBoxNo == orderNo || p.PrintCollectNo == orderNo);
                        if (printBox != null)
                        {
                            // The printed box must map to a StockOutBox that carries a target
                            // warehouse. That box's target drives both the VIP flag and the
                            // target-warehouse check.
                            var ordBox = erpContext.StockOutBoxes.FirstOrDefault(p => p.BoxSerialNo == printBox.BoxSerialNo && p.TargetWarehouseId != null);
                            if (ordBox == null)
                            {
                                throw new Exception("未找到物流件信息");
                            }
                            var isVipWarehouse = false;
                            var ware = GetPrintWarehouseNameNew(ordBox.TargetWarehouseId.Value);
                            if (ware != null)
                            {
                                if (ware.WarehouseTypeId == (int)WarehouseTypeEnums.中转仓 || ware.WarehouseTypeId == (int)WarehouseTypeEnums.国内分拨中心)
                                {
                                    isVipWarehouse = true;
                                }
                            }
                            // The order here is the reverse of branch 1, but the rule is the same:
                            // a new record adopts the box's target, and an existing record must
                            // already match it.
                            if (isInsert)
                            {
                                targetWarehouseId = ordBox.TargetWarehouseId.Value;
                            }
                            else
                            {

                                if (ordBox.TargetWarehouseId != targetWarehouseId)
                                {
                                    throw new Exception("该物流件集包的目标仓不一致，不能一起中转装车");
                                }
                            }
                            // The collect that owns the box supplies the VipCode. Unlike branch 1,
                            // CheckVipCollect is called without the trailing true argument.
                            collect = erpContext.StockOutCollectBoxes.FirstOrDefault(p => p.UniqueId == ordBox.CollectUniqueId);
                            if (!string.IsNullOrEmpty(collect.VipCode) || isVipWarehouse)
                            {
                                CheckVipCollect(erpContext, collect.UniqueId, isVipWarehouse);
                            }
                            // Duplicate check for printed boxes: any link with TypeId 2 for this
                            // printed box blocks a second load.
                            var printCard = erpContext.StockOutCollect2AbroadCardRecords.FirstOrDefault(p => p.CollectUniqueId == printBox.UniqueId && p.TypeId == (byte)StockOutCollectTypeEnum.WuLiuPrintBox);
                            if (printCard != null)
                            {
                                alreadyLoaded = true;
                                throw new Exception("该物流件已装车,请勿重复装车");
                            }
                            var collect2AbroadCardRecord = new StockOutCollect2AbroadCardRecords()
                            {
                                UniqueId = Guid.NewGuid(),
                                RecordId = cardRecordId,
                                CollectUniqueId = printBox.UniqueId,
                                CreatedById = userId,
                                CreatedByName = userName,
                                CreatedOn = DateTime.Now,
                                ModifiedById = userId,
                                ModifiedByName = userName,
                                ModifiedOn = DateTime.Now,
                                DeletionStateCode = 0,
                                TypeId = (byte)StockOutCollectTypeEnum.WuLiuPrintBox
                            };

                            erpContext.StockOutCollect2AbroadCardRecords.AddObject(collect2AbroadCardRecord);
                        }
                        else
                        {
                            // Branch 3: a box with no target warehouse. Here the box's own
                            // WarehouseId plays the target role, and its warehouse type is read
                            // from the Passport database rather than through
                            // GetPrintWarehouseNameNew.
                            var box = erpContext.StockOutBoxes.FirstOrDefault(p => p.BoxSerialNo == orderNo && p.TargetWarehouseId == null);
                            if (box != null)
                            {
                                var isVipWarehouse = false;
                                using (var passContext = new PassportEntities())
                                {
                                    var ware = passContext.Warehouses.FirstOrDefault(p => p.WarehouseId == box.WarehouseId);
                                    if (ware != null)
                                    {
                                        if (ware.WarehouseTypeId == (int)WarehouseTypeEnums.中转仓 || ware.WarehouseTypeId == (int)WarehouseTypeEnums.国内分拨中心)
                                        {
                                            isVipWarehouse = true;
                                        }
                                    }
                                }
                                // The duplicate check runs before the VIP sign-in check, so an
                                // already-linked box reports TipCode 2 even if it has no
                                // AbroadTransferBoxRecord.
                                var collectCard = erpContext.StockOutCollect2AbroadCardRecords.FirstOrDefault(p => p.CollectUniqueId == box.UniqueId && p.TypeId == (byte)StockOutCollectTypeEnum.WuLiuNoTarget);
                                if (collectCard != null)
                                {
                                    alreadyLoaded = true;
                                    throw new Exception("该箱子已装车,请勿重复装车");
                                }
                                if (isVipWarehouse)
                                {
                                    // A box whose own warehouse is of VIP type can be transferred
                                    // only after an AbroadTransferBoxRecord exists for its serial
                                    // number.
                                    var transferBoxRecord = erpContext.AbroadTransferBoxRecords.FirstOrDefault(p=>p.BoxSerialNo==box.BoxSerialNo);
                                    if(transferBoxRecord==null)
                                    {
                                        throw new Exception("该箱子未操作E仓签收入库，请勿操作中转");
                                    }
                                    
                                }
                                if (!isInsert)
                                {
                                    // Example: a record bound to warehouse 8 accepts a box sitting
                                    // in warehouse 8 and rejects one from warehouse 9. On a new
                                    // record, the box's warehouse becomes the target.
                                    if (box.WarehouseId != targetWarehouseId)
                                    {
                                        throw new Exception("该箱子的目标仓不一致，不能一起中转装车");
                                    }
                                }
                                else
                                {
                                    targetWarehouseId = box.WarehouseId;
                                  
                                }
                                var collect2AbroadCardRecord = new StockOutCollect2AbroadCardRecords()
                                {
                                    UniqueId = Guid.NewGuid(),
                                    RecordId = cardRecordId,
                                    CollectUniqueId = box.UniqueId,
                                    CreatedById = userId,
                                    CreatedByName = userName,
                                    CreatedOn = DateTime.Now,
                                    ModifiedById = userId,
                                    ModifiedByName = userName,
                                    ModifiedOn = DateTime.Now,
                                    DeletionStateCode = 0,
                                    TypeId = (byte)StockOutCollectTypeEnum.WuLiuNoTarget
                                };
                                erpContext.StockOutCollect2AbroadCardRecords.AddObject(collect2AbroadCardRecord);
                                // Only a box still in WarehouseIn status moves to 转仓装车. A box in
                                // any other status is linked but keeps its status.
                                if (box.InStockStatusId == (byte)MagicNumbers.BoxInStockStatus.WarehouseIn)
                                {
                                    box.InStockStatusId = (byte)Mellatec.Api.Enums.InStockStatusType.转仓装车;

                                }
                            }
                            else
                            {
                                // Branch 4: only express orders created in the last six months are
                                // searched, so an older order number falls through to the
                                // not-found exception at the end.
                                var limiteDate = DateTime.Now.AddMonths(-6);
                                var exOrder = erpContext.TransnationalExpressOrders.FirstOrDefault(p => p.OrderNo == orderNo && p.CreatedOn >= limiteDate);
                                if (exOrder != null)
                                {
                                    // An order without a TargetWarehouseId is rejected before any
                                    // other check, whether or not the record is new.
                                    if(exOrder.TargetWarehouseId==null)
                                    {
                                        throw new Exception("未设置目标仓");
                                    }

                                    if (isInsert)
                                    {
                                        targetWarehouseId = exOrder.TargetWarehouseId.Value;
                                    }
                                    // An order whose WarehouseId differs from the scanning
                                    // storage's warehouse must already have a Signing operation
                                    // record before it can be loaded here.
                                    if (exOrder.WarehouseId != warehouseId)
                                    {
                                        var transRecord = erpContext.TransnationalOrderOperationRecords.FirstOrDefault(p => p.TransnationalId == exOrder.TransnationalId && p.TypeId == (byte)TransnationalOrderStatusEnum.Signing);
                                        if (transRecord == null)
                                        {
                                            throw new Exception("中转转仓件必须先操作签收");
                                        }
                                        
                                    }
                                    // Unlike the other branches, the express-order target check
                                    // applies only when wareTypeId is 1. With any other value, an
                                    // existing record accepts orders bound for a different target.
                                    if (wareTypeId == 1 && !isInsert)
                                    {
                                        if (exOrder.TargetWarehouseId != targetWarehouseId)
                                        {
                                            throw new Exception("转仓件的目标仓不一致，不能一起中转装车");
                                        }
                                    }
                                    // The duplicate check joins to the loading record and counts
                                    // only records of the scanning warehouse. The same order can
                                    // therefore be linked once at each warehouse, for example once
                                    // at one warehouse and again at a second.
                                    var orderCard =( from a in  erpContext.StockOutCollect2AbroadCardRecords
                                                join b in erpContext.AbroadStockOutCardRecords
                                                on a.RecordId equals b.UniqueId
                                                where a.CollectUniqueId == exOrder.UniqueId && a.TypeId ==(byte)StockOutCollectTypeEnum.ZhuanTrans && b.WarehouseId == warehouseId
                                                select a).FirstOrDefault();
                                    if(orderCard!=null)
                                    {
                                        alreadyLoaded = true;
                                        throw new Exception("该配送单已装车,请勿重复装车");
                                    }
                                    var collect2AbroadCardRecord = new StockOutCollect2AbroadCardRecords()
                                    {
                                        UniqueId = Guid.NewGuid(),
                                        RecordId = cardRecordId,
                                        CollectUniqueId = exOrder.UniqueId,
                                        CreatedById = userId,
                                        CreatedByName = userName,
                                        CreatedOn = DateTime.Now,
                                        ModifiedById = userId,
                                        ModifiedByName = userName,
                                        ModifiedOn = DateTime.Now,
                                        DeletionStateCode = 0,
                                        TypeId = (byte)StockOutCollectTypeEnum.ZhuanTrans
                                    };
                                    erpContext.StockOutCollect2AbroadCardRecords.AddObject(collect2AbroadCardRecord);
                                    // Besides the link row, only this branch writes a
                                    // LeftWareHouse operation record and sets the order's status
                                    // to LeftWareHouse. Both changes are committed by the same
                                    // SaveChanges call.
                                    var operateRecord = new TransnationalOrderOperationRecord()
                                    {
                                        UniqueId = Guid.NewGuid(),
                                        TransnationalId = exOrder.TransnationalId,
                                        TypeId = (byte)PelbeRex.AdminApi.Core.Dto.CollectTypes.WmsTransnationalOrderStatus.LeftWareHouse,
                                        OperationTime = DateTime.Now,
                                        OperationById = userId,
                                        OperationByName = userName,
                                        Remark = "扫描中转装车"
                                    };
                                    erpContext.TransnationalOrderOperationRecords.AddObject(operateRecord);
                                    exOrder.StatuId = (byte)PelbeRex.AdminApi.Core.Dto.CollectTypes.WmsTransnationalOrderStatus.LeftWareHouse;

                                }
                                else
                                {
                                    // No source matched orderNo. The record staged for a new load
                                    // is discarded along with everything else.
                                    throw new Exception("未找到流水数据");

                                }
                            }
                        }

                    }
                    // Only a new record gets its target written. Example: with wareTypeId 5 the
                    // target becomes 6 whatever the scanned item carried; otherwise it keeps the
                    // first item's target.
                    if (isInsert)
                    {
                        if (wareTypeId == 5)
                        {
                            targetWarehouseId = 6;
                        }
                        record.TargetWarehouseId = targetWarehouseId;
                    }
                    // The new record, the link row and any status changes commit in this one call,
                    // and zero affected rows is reported as a load failure. RecordId and SerialNo
                    // in the response let the client keep scanning onto the same record.
                    if (erpContext.SaveChanges() > 0)
                    {
                        response.SerialNo = record.SerialNo;
                        response.RecordId = record.UniqueId;
                        response.TipCode = 1;
                    }
                    else
                    {
                        throw new Exception("装车失败");
                    }
                }


            }
            catch (Exception ex)
            {
                // FollowException builds the response from the exception. TipCode 0 means it set
                // no code of its own, so this method picks one: 2 when the scanned item was
                // already linked to a loading record (the alreadyLoaded flag), 3 for every other failure.
                response = Mellatec.Portal.ApiClient.Helpers.ApiUtils.FollowException<Mellatec.Api.Response.Admin.TransferLoadDetailResponse>(ex);
                if (response.TipCode == 0)
                {
                    response.TipCode = 3;//其他情况
                    if (alreadyLoaded)
                    {
                        response.TipCode = 2;//已出库

                    }
                }
            }
                // On success TipCode is 1. On failure the response was replaced in the catch, so
                // this returns that instead.
                return response;
            }

            /// <summary>
            /// 中转件确认装车发货
            /// </summary>
            public Mellatec.Api.Response.Admin.TransferConfirmStockOutResponse TransferConfirmStockOutOn(Guid recordId, string carOrderNo,string stockOutOn, long userId, string userName, string language)
            {
                // Closes a loading record by stamping its departure time, carOrderNo (stored as
                // CardOrderNo) and LoadCarfinish status. Once StockOutOn is set, both this method
                // and LoadCarByTran reject the record. The lookup matches by UniqueId alone, with
                // no card-type filter.
                Mellatec.Api.Response.Admin.TransferConfirmStockOutResponse response = new Mellatec.Api.Response.Admin.TransferConfirmStockOutResponse();
                try
                {
                    using (var erpContext = new ErpEntities())
                    {

                       var record = erpContext.AbroadStockOutCardRecords.FirstOrDefault(p => p.UniqueId == recordId);
                        if(record==null)
                        {
                            throw new Exception("未找到装车记录");
                        }
                        // The checks run in this order: the record exists, it has not shipped,
                        // then carOrderNo is non-empty. A shipped record therefore reports that
                        // error even when carOrderNo is also missing.
                        if(record.StockOutOn.HasValue)
                        {
                            throw new Exception("该中转件已经装车，请勿重复操作发货");
                        }
                        if(string.IsNullOrEmpty(carOrderNo))
                        {
                            throw new Exception("车牌不能为空");
                        }
                        record.ModifiedById = userId;
                        record.ModifiedByName = userName;
                        record.ModifiedOn = DateTime.Now;
                        // DateTime.Parse uses the current culture. A null or unparseable
                        // stockOutOn throws, and the catch turns that into an error response
                        // before anything is saved.
                        record.StockOutOn = DateTime.Parse( stockOutOn);
                        record.StockOutByName = userName;
                        record.StatuId = (byte)AbroadStockOutCardRecordStatus.LoadCarfinish;
                        record.CardOrderNo = carOrderNo;

                        // On success the method returns the empty response created at the start,
                        // with no fields filled in.
                        if (erpContext.SaveChanges() <= 0)
                        {
                            throw new Exception("装车失败");
                        }
                    }

                }
                catch (Exception ex)
                {
                    return Mellatec.Portal.ApiClient.Helpers.ApiUtils.FollowException<Mellatec.Api.Response.Admin.TransferConfirmStockOutResponse>(ex);

                }
                return response;
            }

        #endregion
        #region 提货单装车单
            /// <summary>
            /// 提货单装车
            /// </summary>
            public Mellatec.Api.Response.Admin.LoadCarResponse LoadCarByPickOrder(string orderNo, Guid? recordId, long userId, string userName, string language)
            {
                // Loads a pickup handover order onto a MailingList loading record. Each express
                // order recorded as picked under the handover gets the record's id, LoadPick
                // status and a LoadPick operation record. The handover itself moves to LoadPick.
                // Failures are raised as MellatecException and turned into the response by
                // FollowException.
                Mellatec.Api.Response.Admin.LoadCarResponse response = new Mellatec.Api.Response.Admin.LoadCarResponse();
                try
                {
                    using (var erpContext = new ErpEntities())
                    {
                        var order = erpContext.TransnationalOrder2PickingHandOvers.FirstOrDefault(p => p.SerialNo == orderNo);
                        if (order == null)
                        {
                            throw new Mellatec.MellatecException(300, 255, 118, language, orderNo, 6);
                        }
                        // findRecordId ends up as either the new record's id or the found record's
                        // id. It is assigned to each express order and used to build the final
                        // response.
                        var findRecordId = Guid.NewGuid();
                        if (!recordId.HasValue)
                        {
                            var record = new AbroadStockOutCardRecord();
                            response.RecordId = findRecordId;
                            record.UniqueId = findRecordId;
                            // This record uses the SerialNo sequence and also records
                            // StartingTime, unlike the records LoadCarByTran creates.
                            record.SerialNo = DB.GetSequenceNo<string>("AbroadStockOutCardRecords", "SerialNo");
                            record.WarehouseId = order.WarehouseId;
                            record.CreatedOn = DateTime.Now;
                            record.CreatedById = userId;
                            record.CreatedByName = userName;
                            record.ModifiedOn = DateTime.Now;
                            record.ModifiedById = userId;
                            record.ModifiedByName = userName;
                            record.StartingTime = DateTime.Now;
                            record.CardTypeId = (byte)AbroadStockOutCardRecordType.MailingList;
                            record.StatuId = (byte)AbroadStockOutCardRecordStatus.CreateCard;
                            erpContext.AbroadStockOutCardRecords.AddObject(record);
                        }
                        else
                        {
                            // An existing record is matched by UniqueId only, with no card-type
                            // check, so any loading record's id is accepted here.
                            var record = erpContext.AbroadStockOutCardRecords.FirstOrDefault(p => p.UniqueId == recordId);
                            if (record == null)
                            {
                                throw new Mellatec.MellatecException(300, 255, 117, language);
                            }
                            findRecordId = record.UniqueId;
                        }
                        // Only handovers in Picking or PickingFinish can load. Once this method
                        // sets LoadPick, scanning the same handover again fails with the exception
                        // in the else branch.
                        if (order.StatuId == (byte)Mellatec.Api.Domain.TransnationalOrderStatus.Picking || order.StatuId == (byte)Mellatec.Api.Domain.TransnationalOrderStatus.PickingFinish)
                        {
                            byte type = (byte)TransnationalOrderStatusEnum.Picking;
                            // Express orders are found through operation records: each Picking
                            // record whose BusinessId is the handover's UniqueId names one order
                            // through TransnationalId. If one order has two Picking records, it is
                            // processed twice and gets two LoadPick records.
                            var records = erpContext.TransnationalOrderOperationRecords.Where(p => p.BusinessId == order.UniqueId && p.TypeId == type).ToList();
                            if (records.Count() > 0)
                            {
                                foreach (var item in records)
                                {
                                    var expressOrder = erpContext.TransnationalExpressOrders.FirstOrDefault(p => p.TransnationalId == item.TransnationalId);
                                    // An operation record whose express order no longer exists is
                                    // skipped without error.
                                    if (expressOrder != null)
                                    {
                                        expressOrder.RecordId = findRecordId;
                                        expressOrder.StatuId = (byte)ExpressOrderWmsStatusEnum.LoadPick;
                                        TransnationalOrderOperationRecord record = new TransnationalOrderOperationRecord()
                                        {
                                            UniqueId = Guid.NewGuid(),
                                            TransnationalId = expressOrder.TransnationalId,
                                            TypeId = (byte)TransnationalOrderStatusEnum.LoadPick,
                                            OperationTime = DateTime.Now,
                                            OperationById = userId,
                                            OperationByName = userName
                                        };
                                        erpContext.TransnationalOrderOperationRecords.AddObject(record);

                                       
                                    }
                                }
                            }
                        }
                        else
                        {
                            throw new Mellatec.MellatecException(300, 255, 119, language, orderNo);
                        }
                        // The handover status is set even when no picked express orders were
                        // found. That update alone counts as a saved change, so the load succeeds
                        // with nothing attached.
                        order.StatuId = (byte)CollectTypes.WmsOrder2PickingHandOverStatus.LoadPick;

                        if (erpContext.SaveChanges() > 0)
                        {
                            // On success the whole response is rebuilt by GetLoadCartDetails from
                            // the saved record id, so its contents come from that method.
                            response = GetLoadCartDetails(findRecordId, language);

                        }
                        else
                        {
                            throw new Mellatec.MellatecException(300, 255, 120, language);
                        }
                    }
                }
                catch (Exception ex)
                {
                    return Mellatec.Portal.ApiClient.Helpers.ApiUtils.FollowException<Mellatec.Api.Response.Admin.LoadCarResponse>(ex);
                }
                return response;
            }

            #endregion

        }
    }
