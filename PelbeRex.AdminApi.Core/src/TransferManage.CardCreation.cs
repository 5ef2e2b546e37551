/*
 * Converts pending transfer sign records into outbound card records and link rows, soft-deletes a
 * sign record, and pages the contents of a merge-box link row. TransferOfCreated runs in order: it
 * reads waiting records from the ERP context and target warehouses from the Passport context, then
 * builds cards and link rows in memory per target warehouse. It then writes everything and the
 * status changes in one SaveChanges on a fresh ERP context, and only after that publishes a fee
 * message to RabbitMQ. All methods stamp audit columns from the shared _user field;
 * TransferOfCreated also uses _deviceId.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;
using Mellatec;
using Mellatec.Api;
using Mellatec.Api.Domain;
using Mellatec.Api.Eto;
using Mellatec.Api.Response.Admin.Transfer;
using Mellatec.Data;
using Mellatec.Data.Passport.SqlClient;
using Mellatec.Data.SqlClient;
using Mellatec.Server.Services;
using Mellatec.Utilities;
using Mellatec.Utilities.Helpers;
using TransferOfMergeDetailResponse = Mellatec.Api.Response.Admin.TransferOfMergeDetailResponse;
using Newtonsoft.Json;
using RabbitMQ.Client;
using System.Data.Entity;
using Mellatec.Api.Request.Admin;


using Loda.Framework.Rabbit;

namespace PelbeRex.AdminApi.Core
{
    public partial class TransferManage
    {
        public TransferOfCreatedResponse TransferOfCreated(Mellatec.Api.Request.Admin.Transfer.TransferOfCreatedRequest dto)
        {
            // A null or empty id list is rejected before any database work.
            if (dto.DetailUniqueIdList == null || dto.DetailUniqueIdList.Count <= 0)
                throw new ArgumentNullException("DetailUniqueIdList", "输入参数值不能为空");


           
            // One timestamp is reused for every row and for the fee message, so all of them carry
            // the same time.
            var now = DateTime.Now;
            IEnumerable<TransferSignRecord> records = null;
            using (var db = new ErpEntities())
            {
                // Guid.Parse throws FormatException on any malformed id, which aborts the whole
                // call before querying.
                var tempUniqueId = dto.DetailUniqueIdList.Select(m => Guid.Parse(m)).ToList();

                // Only undeleted records that are still waiting and are not children of a merge
                // box qualify. ToList materialises them so they stay usable after this context is
                // disposed.
                records = db.TransferSignRecords
                            .Where(m => tempUniqueId.Contains(m.UniqueId) && !m.DeletionStateCode && m.StatusEnumValue == (int)TransferSingStatusEnums.WaitHandle && m.MergeParentUniqueId == null).OrderBy(m => m.CreatedOn)
                            .ToList();
                // ToList never yields null, so in practice this throws only when none of the ids
                // matched a qualifying record.
                if (records == null || records.Count() <= 0) throw new MellatecException("未找到待处理的中转签收记录");

            }
            //获取目的仓库
            List<Mellatec.Data.Passport.SqlClient.Warehouse> warehouseList = null;
            // Distinct target ids are used to load only the warehouses needed for the grouping
            // below.
            var tempTargetWarehouseId = records.Select(m=>m.TargetWarehouseId).Distinct();

            using (var db = new Mellatec.Data.Passport.SqlClient.PassportEntities())
            {
                warehouseList = db.Warehouses.Where(m => tempTargetWarehouseId.Contains(m.WarehouseId)).ToList();
            }
            List<string> pushSerialNoList = new List<string>();

            var group = records.GroupBy(m => m.TargetWarehouseId);
            var abroadStockOutCardTotal = new List<AbroadStockOutCardRecord>();
            // Holds cards for records flagged IsAloneCreated, keyed by card type, order number,
            // target warehouse and target storage. For example, type 1, order A100, warehouse 5
            // and storage 7 give key "1_A100_5_7", and all records with that key share one card.
            var abroadStockOutCardDic = new ConcurrentDictionary<string, AbroadStockOutCardRecord>();

            
            // Gets one link row per sign record, each pointing at the card the record was placed
            // on.
            var stockOutCollect2AbroadCardRecordsList = new List<StockOutCollect2AbroadCardRecords>();

            // Collects the business ids of merge-box records so their child records can be
            // completed in the save step.
            List<Guid?> merge = new List<Guid?>();

            foreach (var itemGroup in group)
            {
                // Every group must resolve to a Passport warehouse; otherwise the call throws and
                // nothing is saved.
                var targetWarehouse = warehouseList.FirstOrDefault(m => m.WarehouseId == itemGroup.Key) ?? throw new MellatecException("存在没有目标仓的记录");

                foreach (var model in itemGroup)
                {
                    // MergeNO is filled only for merge-box records and stays null for the other
                    // business types.
                    StockOutCollect2AbroadCardRecords stockOutCollect2AbroadCardRecords = new StockOutCollect2AbroadCardRecords()
                    {

                        UniqueId = Guid.NewGuid(),
                        CollectUniqueId = model.BusinessUniqueId,
                        CreatedById = _user.UserId,
                        CreatedByName = _user.NativeName,
                        CreatedOn = now,
                        ModifiedById = _user.UserId,
                        ModifiedByName = _user.NativeName,
                        ModifiedOn = now,
                        DeletionStateCode = (byte)Mellatec.Api.Enums.DeletionStateCode.Normal,
                        TypeId = model.BusinessEnumValue,
                        DeviceId = _deviceId,
                        BusinessNo = model.BusinessOrderNo,
                        MergeNO = model.BusinessEnumValue == (byte)Mellatec.Api.Enums.TransferSignEnum.MergeBox ? model.BusinessOrderNo : null,
                        TransferSignUniqueId = model.UniqueId
                    };
                    stockOutCollect2AbroadCardRecordsList.Add(stockOutCollect2AbroadCardRecords);
                    if (model.BusinessEnumValue == (byte)Mellatec.Api.Enums.TransferSignEnum.MergeBox) merge.Add(model.BusinessUniqueId);

                    // Alone-created records get a card per key, while other records share one card
                    // per target warehouse, card type and target storage.
                    if (model.IsAloneCreated)
                    {
                        AbroadStockOutCardRecord card = null;
                        var key = $"{model.CarTypeEnumValue}_{model.BusinessOrderNo}_{itemGroup.Key}_{model.TargetStorageId}";
                        if (abroadStockOutCardDic.ContainsKey(key))
                        {
                            card = abroadStockOutCardDic[key];
                        }
                        else
                        {
                            // Each new card draws its serial number from the database sequence.
                            // The source warehouse and storage come from the group's first record,
                            // not from the current one.
                            card = new AbroadStockOutCardRecord()
                            {
                                UniqueId = Guid.NewGuid(),
                                SerialNo = DB.GetSequenceNo<string>("AbroadStockOutCardRecords", "ZhuanSerialNo"),
                                WarehouseId = itemGroup.First().SignWarehouseId,
                                StorageId = itemGroup.First().SignStorageId,
                                TargetWarehouseId = itemGroup.Key,
                                TargetStorageId = model.TargetStorageId,
                                CreatedOn = now,
                                CreatedById = _user.UserId,
                                CreatedByName = _user.NativeName,
                                ModifiedOn = now,
                                ModifiedById = _user.UserId,
                                ModifiedByName = _user.NativeName,
                                CardTypeId = (byte)model.CarTypeEnumValue,
                                StatuId = (byte)AbroadCardStatusEnums.Create
                            };
                            abroadStockOutCardDic.TryAdd(key, card);
                        }
                        // Reused cards keep their first serial, so several link rows can point at
                        // the same card.
                        stockOutCollect2AbroadCardRecords.RecordId = card.UniqueId;
                        // Like the shared cards below, a card headed for a transit warehouse or a
                        // domestic distribution centre is finished at once and queued for fees.
                        if (targetWarehouse.WarehouseTypeId == (int)WarehouseTypeEnums.中转仓 ||
                            targetWarehouse.WarehouseTypeId == (int)WarehouseTypeEnums.国内分拨中心)
                        {
                            card.StatuId = (byte)AbroadCardStatusEnums.SingerComplete;
                            // The same serial can be added once per record on a reused card;
                            // Distinct removes the repeats when the message is built.
                            pushSerialNoList.Add(card.SerialNo);
                        }
                    }
                    else
                    {
                        // Shared cards ignore the order number, so records with different orders
                        // but the same target storage and card type land on one card. This list
                        // holds only shared cards here, because alone-created cards are appended
                        // to it after the loop.
                        var abroadStockOutCardRecord = abroadStockOutCardTotal
                                                       .FirstOrDefault(m => m.TargetWarehouseId == itemGroup.Key && m.CardTypeId == model.CarTypeEnumValue &&
                                                                            m.TargetStorageId == model.TargetStorageId);
                        if (abroadStockOutCardRecord == null)
                        {
                            abroadStockOutCardRecord = new AbroadStockOutCardRecord()
                            {
                                UniqueId = Guid.NewGuid(),
                                SerialNo = DB.GetSequenceNo<string>("AbroadStockOutCardRecords", "ZhuanSerialNo"),
                                WarehouseId = itemGroup.First().SignWarehouseId,
                                StorageId = itemGroup.First().SignStorageId,
                                TargetWarehouseId = itemGroup.Key,
                                TargetStorageId = model.TargetStorageId,
                                CreatedOn = now,
                                CreatedById = _user.UserId,
                                CreatedByName = _user.NativeName,
                                ModifiedOn = now,
                                ModifiedById = _user.UserId,
                                ModifiedByName = _user.NativeName,
                                CardTypeId = (byte)model.CarTypeEnumValue,
                                StatuId = (byte)AbroadCardStatusEnums.Create
                            };
                            // The list entry is the same object later changed to SingerComplete,
                            // so the status change is saved with it.
                            abroadStockOutCardTotal.Add(abroadStockOutCardRecord);
                        }
                        stockOutCollect2AbroadCardRecords.RecordId = abroadStockOutCardRecord.UniqueId;

                        // Same finishing rule as the alone-created branch: the card is completed
                        // at once and its serial is queued for the fee message.
                        if (targetWarehouse.WarehouseTypeId == (int)WarehouseTypeEnums.中转仓 ||
                            targetWarehouse.WarehouseTypeId == (int)WarehouseTypeEnums.国内分拨中心)
                        {
                            abroadStockOutCardRecord.StatuId = (byte)AbroadCardStatusEnums.SingerComplete;

                            pushSerialNoList.Add(abroadStockOutCardRecord.SerialNo);
                        }
                    }
                }
            }
            // A new context is used because the earlier entities belong to a disposed one. All
            // inserts and status changes below are saved together.
            using (var db = new ErpEntities())
            {

                // Children of the merged boxes are completed too, but only those whose car type is
                // CP1.
                var updateRecords = db.TransferSignRecords.Where(m => merge.Contains(m.MergeParentUniqueId) && !m.DeletionStateCode && m.CarTypeEnumValue == (byte)CarTypeEnums.CP1).ToList();
                updateRecords.ForEach(M => M.StatusEnumValue = (byte)TransferSingStatusEnums.Complete);

                var uniqueIds = records.Select(m => m.UniqueId);
                // The records are queried again in this context so that change tracking picks up
                // the status update.
                var updateList = db.TransferSignRecords.Where(m => uniqueIds.Contains(m.UniqueId)).ToList();
                updateList.ForEach(M => M.StatusEnumValue = (byte)TransferSingStatusEnums.Complete);


                // Alone-created cards join the shared list only now, so that both kinds are
                // inserted through one call.
                abroadStockOutCardTotal.AddRange(abroadStockOutCardDic.Values);
                abroadStockOutCardTotal.ForEach(M => db.AbroadStockOutCardRecords.AddObject(M));
                stockOutCollect2AbroadCardRecordsList.ForEach(M => db.StockOutCollect2AbroadCardRecords.AddObject(M));
                if (db.SaveChanges() < 0) throw new MellatecException("操作失败");

            }
            // The message is sent only after SaveChanges has returned. If the save throws, no fee
            // message goes out.
            if (pushSerialNoList.Count > 0)
            {
                // Serials are joined with commas after removing duplicates; for example Z1, Z1 and
                // Z2 become "Z1,Z2".
                var publishEto = new CreateFeeServiceEto()
                {
                    SourceType = CreateFeeServiceStatusNodeEnums.后台APP扫描入库.ToString(),
                    StatusNodeType = (byte)CreateFeeServiceStatusNodeEnums.后台APP扫描入库,
                    StatusNodeValue = new CreateFeeServiceStatusNodeValueObjectEto()
                    {
                        ValueString = String.Join(",", pushSerialNoList.Distinct())
                    },
                    CreatedOn = now
                };
                var content = Mellatec.Utilities.Helpers.NewtonsoftJsonHelper.ObjectToJSON(publishEto);
                // The message goes to a direct exchange, with the routing key taken from the
                // fee-service queue constant.
                new RabbitProducerBuilder()
                    .SetExchange(RabbitMqExchangeAndKeyConst.CreateFeeService.Exchange, ExchangeType.Direct)
                    .SetRoutingKey(RabbitMqExchangeAndKeyConst.CreateFeeService.Queue)
                    .Build()
                    .PublishMessage(content);
                // The full JSON payload is logged so that a sent message can be matched to the
                // cards it covers.
                Mellatec.Trace.ServerSide.Instance.Info($"后台App集包扣费:ERP已执行推送【{CreateFeeServiceStatusNodeEnums.后台APP扫描入库.ToString()}】RabbitMQ消息操作，数据【{content}】");
            }
            // The response carries no data, so the caller learns of success only because no
            // exception was thrown.
            return new TransferOfCreatedResponse();


        }

        public Mellatec.Api.Response.Admin.Transfer.TransferOfSendGoodRemoveResponse DeleteTransferOfSendGoodRemove(Mellatec.Api.Request.Admin.Transfer.TransferOfSendGoodRemoveRequest dto)
        {

            // An unparsable id is rejected with ArgumentException before any database access.
            if (!Guid.TryParse(dto.RecordUniqueId, out Guid recordId))
                throw new ArgumentException("输入参数值错误", "RecordUniqueId");
            DateTime tempDate = DateTime.Now;
            using (var db = new ErpEntities())
            {

                // Only an undeleted record can be removed, so removing it a second time throws
                // "not found".
                TransferSignRecord tempTransferSignRecord = db.TransferSignRecords.FirstOrDefault(p => !p.DeletionStateCode && p.UniqueId == recordId) ?? throw new MellatecException("未找到记录");
                // Deletion is a soft delete that sets the flag and the last-modified audit fields;
                // the row itself stays.
                tempTransferSignRecord.DeletionStateCode = true;
                tempTransferSignRecord.LastModifiedOn = tempDate;
                tempTransferSignRecord.LastModifiedByName = _user.NativeName;
                tempTransferSignRecord.LastModifiedById = _user.UserId;

                // For a merge box, every undeleted child whose MergeParentUniqueId equals the
                // box's BusinessUniqueId is soft-deleted in the same save.
                if (tempTransferSignRecord.BusinessEnumValue == (byte)Mellatec.Api.Enums.TransferSignEnum.MergeBox)
                {
                    List<TransferSignRecord> merge = db.TransferSignRecords.Where(m => m.DeletionStateCode == false && m.MergeParentUniqueId == tempTransferSignRecord.BusinessUniqueId).ToList();
                    merge.ForEach(M =>
                    {
                        M.DeletionStateCode = true;
                        M.LastModifiedOn = tempDate;
                        M.LastModifiedByName = _user.NativeName;
                        M.LastModifiedById = _user.UserId;

                    });
                }

                // The parent's own change always counts, so this throws only if the save writes
                // nothing at all.
                if (db.SaveChanges() <= 0) throw new MellatecException("操作失败");
            }
            return new TransferOfSendGoodRemoveResponse();
        }

        public TransferOfMergeDetailResponse TransferOfMergeDetail(Mellatec.Api.Request.Admin.Transfer.TransferOfMergeDetailRequest dto)
        {
            // The id must parse as a Guid, otherwise ArgumentException is thrown.
            if (!Guid.TryParse(dto.DetailUniqueId, out Guid detailUniqueId))
                throw new ArgumentException("输入参数值错误", "DetailUniqueId");


            StockOutCollect2AbroadCardRecords stockOutCollect2AbroadCardRecords;
            using (var erp = new ErpEntities())
            {
                // Only normal link rows of the merge-inbound type qualify; any other id gets an
                // empty response instead of an error.
                stockOutCollect2AbroadCardRecords = erp.StockOutCollect2AbroadCardRecords.FirstOrDefault(m => m.UniqueId == detailUniqueId && m.DeletionStateCode == (byte)Mellatec.Api.Enums.DeletionStateCode.Normal && m.TypeId == (int)OperationCollectBussinessTypeEnum.合单入库);
                if (stockOutCollect2AbroadCardRecords == null)
                    return new TransferOfMergeDetailResponse();
            }

            // The stored procedure is read through the Erp_R database and keyed by the link row's
            // CollectUniqueId, with the caller's language. Only its first result table is used.
            System.Data.DataTable tableData = DB.GetDataSet(DB.DataBase.Erp_R, "dbo.GetTransferMergeDetailNew", new SqlParameter("@detailId", stockOutCollect2AbroadCardRecords.CollectUniqueId),
                       new SqlParameter("@Language", dto.Language)).Tables[0];

            // All rows are mapped and counted before paging, so Count is the full total rather
            // than the page size.
            var itemsList = tableData.ToEntityList<TransferOfMergeDetailResponse.DetailList>();
            var totalCount = itemsList.Count;


            // Paging happens in memory with a 1-based PageIndex, newest operation first; PageIndex
            // 2 with PageSize 20 skips 20 rows and returns the next 20.
            return new TransferOfMergeDetailResponse
            {
                Count = totalCount,
                DetailsList = itemsList.OrderByDescending(m => m.OperationTime).Skip((dto.PageIndex - 1) * dto.PageSize).Take(dto.PageSize).ToList()
            };
        }
    }
}
