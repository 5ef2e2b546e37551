/*
 * Works on transfer sign records and overseas stock-out cards through ErpEntities.
 * TransferOfRelease opens its own context, moves a card out of the delivery status and saves the
 * status change, its photos and an operation log entry in one SaveChanges. The private helpers
 * that take a caller's context never save, so their staged changes reach the database only when
 * the caller saves. BaseCheck validates a scanned business and returns its car type for
 * AddTransferSignRecord, which queues a waiting record, and DataBasicCheck detaches a business
 * from its card. GetTransferOfSendGoodList pages the waiting, unmerged records with warehouse and
 * storage names joined in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mellatec;
using Mellatec.Api.Enums;
using Mellatec.Api.Request.Admin.Transfer;
using Mellatec.Api.Response.Admin.Transfer;
using Mellatec.Data.SqlClient;

namespace PelbeRex.AdminApi.Core
{
    public partial class TransferManage
    {
        /// <summary>
        /// 发布到下一邮局: the card out for delivery is handed over at the next post office; its
        /// photos are kept and the card is received there.
        /// </summary>
        public TransferOfReleaseResponse TransferOfRelease(TransferOfReleaseRequest dto)
        {
            // RecordUniqueId must parse as a Guid; otherwise an ArgumentException is thrown before
            // any database work.
            if (!Guid.TryParse(dto.RecordUniqueId, out Guid recordId))
                throw new ArgumentException("输入参数值错误", "RecordUniqueId");
            using (var db = new ErpEntities())
            {
                var card = db.AbroadStockOutCardRecords.FirstOrDefault(m => m.UniqueId == recordId) ?? throw new MellatecException("未找到记录");
                // A missing card throws above, and only a card whose StatuId equals Delivery may
                // be signed here.
                if (card.StatuId != (byte)TransferStatus.Delivery)
                    throw new MellatecException("非派送中状态，无法操作");
                // One timestamp is shared by the card change and the log entry so the two match.
                var now = DateTime.Now;
                card.StatuId = (byte)TransferStatuEnum.已经签收;
                card.ModifiedOn = now;
                card.ModifiedById = _user.UserId;
                card.ModifiedByName = _user.NativeName;
                // A null ImageUrlList counts as empty; each URL becomes one image row linked to
                // the card through BusinessUniqueId.
                foreach (var url in dto.ImageUrlList ?? new List<string>())
                {
                    db.AbroadTransferReleaseImages.AddObject(new AbroadTransferReleaseImage { UniqueId = Guid.NewGuid(), BusinessUniqueId = card.UniqueId, ImageUrl = url });
                }
                db.TransferOperationLogs.AddObject(new TransferOperationLog
                {
                    UniqueId = Guid.NewGuid(),
                    BusinessUniqueId = card.UniqueId,
                    OperationType = (byte)TransferOperationLogsTypeEnum.发布到下一邮局,
                    OperationOn = now,
                    OperationById = _user.UserId,
                    OperationByName = _user.NativeName,
                    Remark = TransferOperationLogsTypeEnum.发布到下一邮局.ToString()
                });
                // The card update, image rows and log entry are committed together, and a result
                // of zero affected rows is reported as failure.
                if (db.SaveChanges() <= 0)
                    throw new MellatecException("操作失败");
            }
            return new TransferOfReleaseResponse();
        }

        /// <summary>
        /// The waiting, unmerged sign records of a storage (0: any), the user's own and, with
        /// isShare, the shared ones; uniqueId picks one. Newest first, pageIndex from 1.
        /// </summary>
        private List<DataSourceDto> GetTransferOfSendGoodList(int pageIndex, int pageSize, long storageId, string language, Guid? uniqueId, bool isShare, out int count)
        {
            var userId = _user.UserId;
            // Rows to skip: pageIndex 3 with pageSize 20 gives 40, and a pageIndex of 0 or below
            // clamps to 0, which is the first page.
            var skip = Math.Max(pageIndex - 1, 0) * pageSize;
            using (var db = new ErpEntities())
            {
                // The left joins through DefaultIfEmpty keep records whose warehouse or storage
                // row is missing, leaving those names null. A storageId of 0 turns off the storage
                // filter and a null uniqueId turns off the id filter. A record is visible when the
                // current user created it or, only with isShare, when it is flagged as shared.
                var query = from a in db.TransferSignRecords
                            join s in db.Warehouses on a.SignWarehouseId equals s.WarehouseId into sw
                            from s in sw.DefaultIfEmpty()
                            join t in db.Warehouses on a.TargetWarehouseId equals t.WarehouseId into tw
                            from t in tw.DefaultIfEmpty()
                            join ss in db.Storages on a.SignStorageId equals (long?)ss.StorageId into ssw
                            from ss in ssw.DefaultIfEmpty()
                            join ts in db.Storages on a.TargetStorageId equals (long?)ts.StorageId into tsw
                            from ts in tsw.DefaultIfEmpty()
                            where !a.DeletionStateCode && a.MergeParentUniqueId == null && a.StatusEnumValue == (byte)TransferSingStatusEnums.WaitHandle
                                && (storageId == 0 || a.SignStorageId == storageId)
                                && (uniqueId == null || a.UniqueId == uniqueId)
                                && (a.CreatedById == userId || (isShare && a.IsShare))
                            orderby a.CreatedOn descending
                            select new { Record = a, SignWarehouse = s.WareHouseName, TargetWarehouse = t.WareHouseName, StorageCode = ss.StorageCode, TargetStorage = ts.StorageCode };
                // The total is counted before paging so the caller can size its pager.
                count = query.Count();
                // Language EN in any letter case picks English share labels; every other value
                // gets the Chinese ones.
                var english = string.Equals(language, "EN", StringComparison.OrdinalIgnoreCase);
                // ToList materializes the page first, so the indexed Select and the L calls run in
                // memory. RowSeqNo continues across pages: with skip 40 the first row is 41. A
                // null SignStorageId is reported as 0, and a null car type gives an empty
                // CarTypeName.
                return query.Skip(skip).Take(pageSize).ToList().Select((m, i) => new DataSourceDto
                {
                    UniqueId = m.Record.UniqueId,
                    BusinessUniqueId = m.Record.BusinessUniqueId,
                    RowSeqNo = skip + i + 1,
                    SignWarehouseId = m.Record.SignWarehouseId,
                    SignWarehouse = m.SignWarehouse,
                    SignStorageId = m.Record.SignStorageId ?? 0,
                    StorageCode = m.StorageCode,
                    TargetWarehouseId = m.Record.TargetWarehouseId,
                    TargetWarehouse = m.TargetWarehouse,
                    TargetStorageId = m.Record.TargetStorageId,
                    TargetStorage = m.TargetStorage,
                    BusinessOrderNo = m.Record.BusinessOrderNo,
                    BusinessEnumText = ((TransferSignEnum)m.Record.BusinessEnumValue).L(language),
                    BusinessEnumValue = m.Record.BusinessEnumValue,
                    CreatedByName = m.Record.CreatedByName,
                    CreatedOn = m.Record.CreatedOn,
                    CreatedById = m.Record.CreatedById,
                    CarType = m.Record.CarTypeEnumValue,
                    CarTypeName = m.Record.CarTypeEnumValue == null ? string.Empty : ((CardType)m.Record.CarTypeEnumValue.Value).L(language),
                    IsAloneCreated = m.Record.IsAloneCreated,
                    IsShare = m.Record.IsShare,
                    IsShareName = m.Record.IsShare ? (english ? "Shared" : "共享") : (english ? "Own" : "私有")
                }).ToList();
            }
        }

        /// <summary>
        /// 中转签收验证: the goods are received, the storage gives a car type, and the business is
        /// not yet signed in for that car type and target. Returns the car type.
        /// </summary>
        private CardType BaseCheck(ErpEntities db, TransferSignEnum type, Guid businessId, string businessNo, Guid mapCollectUniqueId, long storageId, int? targetWarehouseId, out long targetStorageId)
        {
            // The collect must already have a receive record with a non-null RecordId; otherwise
            // this is treated as goods not yet received.
            if (!db.StockOutCollect2ReceiveRecords.Any(m => m.CollectUniqueId == mapCollectUniqueId && m.RecordId != null))
                throw new MellatecException("还未进行确认收货，操作失败");
            // A target warehouse is required before the car type can be looked up.
            if (targetWarehouseId == null)
                throw new MellatecException("未设置目标仓");
            // GetCarType resolves the car type for this storage and target warehouse and outputs
            // targetStorageId; a null result means the configuration is missing and throws.
            var carType = GetCarType(storageId, targetWarehouseId.Value, out targetStorageId) ?? throw new MellatecException("当前库区还未配置装车类型信息或者配置信息缺失，请联系管理员配置");
            // The target used for the duplicate check comes from GetTargetWarehouse for this car
            // type and target storage, falling back to the given targetWarehouseId when that
            // returns null.
            var target = GetTargetWarehouse(db, carType, targetStorageId) ?? targetWarehouseId.Value;
            // A true result means the business is already recorded for this car type and target,
            // so the scan is rejected as a repeat naming businessNo.
            if (collectMethod.CheckTransferSignRecordByBusinessUniqueId(db, businessId, carType, target))
                throw new MellatecException(businessNo + "已存在,请勿重复扫描");
            return carType;
        }

        /// <summary>
        /// Adds a waiting sign record; the caller's save writes it.
        /// </summary>
        private void AddTransferSignRecord(ErpEntities db, string businessNo, Guid businessUniqueId, TransferSignEnum type, bool isShare, int signWarehouseId, long signStorageId,
            int targetWarehouseId, long targetStorageId, Guid? mappingCollectUniqueId, bool isAloneCreated, CardType carType)
        {
            // AddObject only stages the record: a new Guid, status WaitHandle, not deleted,
            // created now by _user. Nothing is written until the caller calls SaveChanges on the
            // same context.
            db.TransferSignRecords.AddObject(new TransferSignRecord
            {
                UniqueId = Guid.NewGuid(),
                SignWarehouseId = signWarehouseId,
                SignStorageId = signStorageId,
                TargetWarehouseId = targetWarehouseId,
                TargetStorageId = targetStorageId,
                BusinessOrderNo = businessNo,
                BusinessUniqueId = businessUniqueId,
                BusinessEnumValue = (byte)type,
                StatusEnumValue = (byte)TransferSingStatusEnums.WaitHandle,
                CarTypeEnumValue = (byte)carType,
                IsAloneCreated = isAloneCreated,
                IsShare = isShare,
                MappingCollectUniqueId = mappingCollectUniqueId,
                DeletionStateCode = false,
                CreatedOn = DateTime.Now,
                CreatedById = _user.UserId,
                CreatedByName = _user.NativeName
            });
        }

        /// <summary>
        /// Takes a business off its transfer card: the live link is deleted with the reason, its
        /// sign record waits again, and a card left without links is deleted (isRestoreCollect).
        /// A card already sent or paid needs the special right.
        /// </summary>
        private void DataBasicCheck(ErpEntities db, string businessNo, Guid businessId, string removeReason, bool specialRight, ref bool isRestoreCollect)
        {
            // Only the first non-deleted link of the business is handled; having no such link
            // throws.
            var link = db.StockOutCollect2AbroadCardRecords.FirstOrDefault(m => m.CollectUniqueId == businessId && m.DeletionStateCode == (byte)DeletionStateCode.Normal) ?? throw new MellatecException("未找到记录");
            // The card may be null; the right check and the card deletion are then skipped, and
            // only the link and the sign records change.
            var card = db.AbroadStockOutCardRecords.FirstOrDefault(m => m.UniqueId == link.RecordId);
            // A card with StockOutOn or PayFreightOn set blocks the removal unless specialRight is
            // true.
            if (card != null && (card.StockOutOn != null || card.PayFreightOn != null) && !specialRight)
                throw new MellatecException("已发货或已付款，无权限删除");
            // Soft delete: the link row stays with the Deleted code and records businessNo and the
            // removal reason.
            link.DeletionStateCode = (byte)DeletionStateCode.Deleted;
            link.BusinessNo = businessNo;
            link.RemoveReason = removeReason;
            link.ModifiedOn = DateTime.Now;
            link.ModifiedById = _user.UserId;
            link.ModifiedByName = _user.NativeName;
            // Every non-deleted Complete sign record of the business goes back to WaitHandle so it
            // can be handled again; the rows are loaded and changed in memory.
            db.TransferSignRecords.Where(m => !m.DeletionStateCode && m.BusinessUniqueId == businessId && m.StatusEnumValue == (byte)TransferSingStatusEnums.Complete).ToList()
                .ForEach(m => m.StatusEnumValue = (byte)TransferSingStatusEnums.WaitHandle);
            // This link is excluded by UniqueId because its Deleted code is still unsaved, and the
            // database query would otherwise still see it as Normal.
            if (card != null && !db.StockOutCollect2AbroadCardRecords.Any(m => m.RecordId == card.UniqueId && m.DeletionStateCode == (byte)DeletionStateCode.Normal && m.UniqueId != link.UniqueId))
            {
                // The card removal is only staged; isRestoreCollect is set true only here, and
                // otherwise keeps whatever value the caller passed by ref.
                db.AbroadStockOutCardRecords.DeleteObject(card);
                isRestoreCollect = true;
            }
        }
    }
}
