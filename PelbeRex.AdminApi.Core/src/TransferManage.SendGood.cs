/*
 * Handles transfer sign-in at a storage area: merging signed records under a new parent record,
 * listing records awaiting dispatch, and signing in a scanned business number. The merge and
 * sign-in methods each open their own ErpEntities context, stage all inserts and updates, and
 * commit them with one SaveChanges at the end, so an exception thrown earlier leaves the database
 * untouched. Sign-in resolves the scanned number by trying, in order, a collect box, a print box,
 * a logistics box, a transfer-warehouse express order and finally a local express, and the first
 * match decides how the record is built. The listing method only reshapes rows from
 * GetTransferOfSendGoodList into the response.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Mellatec;
using System.Data.SqlClient;
using System.Data;
using PelbeRex.Wms.Services;
using Mellatec.Api;
using Mellatec.Api.Domain;
using Mellatec.Api.Enums;
using Mellatec.Api.Request.Admin.Transfer;
using Mellatec.Api.Response.Admin.Transfer;
using Mellatec.Data.SqlClient;


namespace PelbeRex.AdminApi.Core
{
    /// <summary>
    /// 中转管理
    /// </summary>
    public partial class TransferManage
    {
        /// <summary>
        /// 中转合并签收
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentException"></exception>
        public TransferOfMergeResponse TransferOfMerge(TransferOfMergeRequest dto)
        {
            // 检查 MergeModelList 是否至少包含一个元素
            if (dto.MergeModelList.Count == 0)
            {
                // An empty list is refused here; the list itself must not be null, because Count
                // is read directly.
                throw new ArgumentNullException("MergeModelList", "输入参数值不能为空");
            }
            //拆分的连个数组不是由同一网点数据组成，则无法操作
            var groupByWebId = dto.MergeModelList.GroupBy(m => m.TargetWarehouseId);
            // All items must share one target warehouse, one storage id and one share flag. Each
            // check counts distinct values, so two items with target warehouses 5 and 7 form two
            // groups and are refused.
            if(groupByWebId.Count() > 1)
            {
                throw new MellatecException("目标网点不一致,无法操作");
            }
            if(dto.MergeModelList.Select(m => m.StorageId).Distinct().Count() > 1)
            {
                throw new MellatecException("签收库区不一致,无法操作");
            }
            if (dto.MergeModelList.Select(m => m.IsShare).Distinct().Count() > 1)
            {
                throw new MellatecException("共享属性不一致,无法操作");
            }
            // With exactly one group left, First() holds every item of the request. Each UniqueId
            // must be a valid Guid string, since Guid.Parse throws FormatException otherwise.
            var tempUniqueIdList = groupByWebId.First().Select(m => Guid.Parse(m.UniqueId)).ToList();
            using (ErpEntities context = new ErpEntities())
            {
                // The query is deferred and runs again for the Any check, FirstOrDefault and
                // ToList, so each step reads the database rows for the same id list.
                var query = context.TransferSignRecords.Where(m=> tempUniqueIdList.Contains(m.UniqueId));
                // A record that has a transfer order, is deleted or is already merged cannot be
                // merged again. Ids not found in the database are not reported and are simply left
                // out of the merge; when none is found, the request is refused.
                if (query.Any(m=>m.StatusEnumValue == (byte)TransferSignStatusEnums.已生成 || m.DeletionStateCode || m.MergeParentUniqueId != null))
                {
                    throw new MellatecException("存在【已删除】或者【已生成中转单】或者【已和包】记录，无法操作");
                }
                var date = DateTime.Now;
                // The new parent record copies its sign and target warehouse, storage and share
                // flag from whichever matching record comes back first. The consistency checks
                // above were made on the request values, not on these stored rows.
                var tempModel = query.FirstOrDefault() ?? throw new MellatecException("未找到记录");
                // Children point to this id, which becomes the parent's BusinessUniqueId; the
                // parent's own UniqueId is a separate new Guid.
                var MergeParentUniqueId = Guid.NewGuid();
                context.TransferSignRecords.AddObject(new TransferSignRecord
                {
                    UniqueId = Guid.NewGuid(),
                    SignWarehouseId = tempModel.SignWarehouseId,
                    SignStorageId = tempModel.SignStorageId,
                    TargetWarehouseId = tempModel.TargetWarehouseId,
                    TargetStorageId = tempModel.TargetStorageId,
                    BusinessOrderNo = DB.GetSequenceNo<string>("StockOutCollect2AbroadCardRecord", "MergeNO"),
                    BusinessUniqueId = MergeParentUniqueId,
                    BusinessEnumValue = (byte)TransferSignEnum.MergeBox,
                    StatusEnumValue = (byte)TransferMergeStateEnum.已签收,
                    IsAloneCreated = false,
                    CreatedOn = date,
                    CreatedById = _user.UserId,
                    CreatedByName = _user.NativeName,
                    DeletionStateCode = false,
                    MappingCollectUniqueId = Guid.Empty,
                    CarTypeEnumValue = (byte)CardType.IN_轻小件,
                    IsShare = tempModel.IsShare,
                });
                // Every matched record is linked to the parent, and the new parent and these
                // updates are tracked by the same context and saved together below.
                query.ToList().ForEach((TransferSignRecord M) =>
                {
                    M.MergeParentUniqueId = MergeParentUniqueId;
                });

                if (context.SaveChanges() < 0)
                {
                    throw new MellatecException("操作失败");
                }
            }
            // Success is signalled only by returning without an exception; the response carries no
            // data.
            return new TransferOfMergeResponse
            {
            };
        }

        /// <summary>
        /// 中转发货列表
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        public TransferOfSendGoodResponse TransferOfSendGood(TransferOfSendGoodRequest dto)
        {
            // Only a positive storage id is accepted; zero or negative ids are refused before any
            // query runs.
            if (dto.StorageId <= 0)
            {
                throw new ArgumentException("输入参数值错误", "StorageId");
            }
            List<TransferOfSendGoodResponse.DetailList> tempDetailList = new List<TransferOfSendGoodResponse.DetailList>();
            // Paging, storage and share filter come from the request, and the total row count
            // comes back through count. Language must be non-null because it is upper-cased here.
            var tempList = GetTransferOfSendGoodList(dto.PageIndex, dto.PageSize, dto.StorageId, dto.Language.ToUpper(),null,dto.IsShare,out int count);
            // Each row is mapped one-to-one, keeping the order in which the query returned it.
            tempList.ForEach(M => {
                tempDetailList.Add(new TransferOfSendGoodResponse.DetailList
                {
                    UniqueId = M.UniqueId,
                    BusinessNo = M.BusinessOrderNo,
                    BusinessTypeName = M.BusinessEnumText,
                    TransferTypeName = M.CarTypeName,
                    WareHouseName = M.SignWarehouse,
                    TargetWarehouseName = M.TargetWarehouse,
                    SignName = M.CreatedByName,
                    SignTime = M.CreatedOn,
                    IsShare =M.IsShare,
                });
            });
            // Count is the total reported by the query, while DetailsList holds only the rows of
            // the requested page.
            return new TransferOfSendGoodResponse
            {
                Count = count,
                DetailsList = tempDetailList
            };
        }
        
        /// <summary>
        /// 添加发货列表
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentException"></exception>
        /// <exception cref="MellatecException"></exception>
        public TransferOfSendGoodResponse AddTransferOfSendGood(TransferOfSendGoodRequest dto)
        {
            // Both the business number and a positive storage id are required before the context
            // is opened.
            if (string.IsNullOrEmpty(dto.BusinessNo))
            {
                throw new ArgumentNullException("BusinessNo", "输入参数值不能为空");
            }
            if (dto.StorageId <= 0)
            {
                throw new ArgumentException("输入参数值错误", "StorageId");
            }
            var tempBusinessNo = dto.BusinessNo;
            using (ErpEntities context = new ErpEntities())
            {
                // The signing warehouse is taken from the storage row, so every branch records the
                // warehouse that owns the requested storage.
                var storage = context.Storages.FirstOrDefault(p => p.StorageId == dto.StorageId) ?? throw new MellatecException("未能找到签收库区");
                var warehouseId = storage.WarehouseId;
                // Filled through the out parameter of BaseCheck or GetCarType in whichever branch
                // matches, then passed to GetTargetWarehouse and stored on the record.
                long targetStorageId = 0;
                //集包
                var box = context.StockOutCollectBoxes.FirstOrDefault(p => p.CollectSerialNo == tempBusinessNo);
                // A collect box matched by its serial number uses its own UniqueId as both the
                // business id and the collect id. When GetTargetWarehouse returns null, the box's
                // target warehouse is used, so it must then have a value.
                if (box != null)
                {
                    var cartype = BaseCheck(context, TransferSignEnum.单号, box.UniqueId, tempBusinessNo, box.UniqueId, dto.StorageId,box.TargetWarehouseId, out targetStorageId);
                    var targetWarehouseId = GetTargetWarehouse(context, cartype, targetStorageId) ?? box.TargetWarehouseId.Value;
                    AddTransferSignRecord(context, tempBusinessNo, box.UniqueId,  TransferSignEnum.单号, dto.IsShare,
                        warehouseId, dto.StorageId, targetWarehouseId, targetStorageId, box.UniqueId,false, cartype);
                }
                else
                {
                    //打印箱子
                    var priBox = context.StockInOrderPrintBoxDetails.FirstOrDefault(p => p.PringBoxNo == tempBusinessNo || p.PrintCollectNo == tempBusinessNo);
                    if (priBox != null)
                    {
                        // A print box matched by box or collect number needs a logistics box with
                        // a target warehouse set. Its CollectUniqueId is cast to Guid and must not
                        // be null, or the cast throws InvalidOperationException.
                        var outBox = context.StockOutBoxes.FirstOrDefault(p => p.BoxSerialNo == priBox.BoxSerialNo && p.TargetWarehouseId != null) ?? throw new MellatecException("未找到物流件信息");
                        var cartype = BaseCheck(context,TransferSignEnum.打印箱, priBox.UniqueId, tempBusinessNo, (Guid)outBox.CollectUniqueId, dto.StorageId,
                            outBox.TargetWarehouseId, out targetStorageId);
                        var targetWarehouseId = GetTargetWarehouse(context, cartype, targetStorageId) ?? outBox.TargetWarehouseId.Value;
                        AddTransferSignRecord(context, tempBusinessNo, priBox.UniqueId, TransferSignEnum.打印箱, dto.IsShare,
                            warehouseId, dto.StorageId, targetWarehouseId, targetStorageId, outBox.CollectUniqueId,false, cartype);
                    }
                    else
                    {
                        //物流箱
                        var logBox = context.StockOutBoxes.FirstOrDefault(p => p.BoxSerialNo == tempBusinessNo && p.TargetWarehouseId == null);
                        // Only logistics boxes without a target warehouse match here, so the box's
                        // own WarehouseId serves as the fallback target.
                        if (logBox != null)
                        {
                            var cartype = BaseCheck(context, TransferSignEnum.物流箱, logBox.UniqueId, tempBusinessNo, (Guid)logBox.CollectUniqueId, dto.StorageId,
                                logBox.WarehouseId,out targetStorageId);
                            var targetWarehouseId = GetTargetWarehouse(context, cartype, targetStorageId) ?? logBox.WarehouseId;
                            AddTransferSignRecord(context, tempBusinessNo, logBox.UniqueId, TransferSignEnum.物流箱, dto.IsShare,
                                warehouseId, dto.StorageId, targetWarehouseId, targetStorageId, logBox.CollectUniqueId, false, cartype);

                            // Only a box in the 已支付 state is moved to 已回传; any other state is left
                            // unchanged. The change is saved together with the sign record.
                            if(logBox.InStockStatusId == (byte)InStockStatusEnum.已支付)
                            {
                                logBox.InStockStatusId = (byte)InStockStatusEnum.已回传;
                            }
                        }
                        else
                        {
                            //转仓件
                            var limiteDate = DateTime.Now.AddMonths(-6);
                            // The lookup uses the original request number, not a split one, and
                            // only orders created within the last six months. For example, an
                            // order created seven months ago is not found, and the search falls
                            // through to the local express branch.
                            var exOrder = context.TransnationalExpressOrders.FirstOrDefault(p => p.OrderNo == dto.BusinessNo && p.CreatedOn >= limiteDate && p.ServiceTypeId == (int)TransportTypeEnum.转仓件);
                            if (exOrder != null)
                            {
                                if (exOrder.TargetWarehouseId == null)
                                {
                                    throw new MellatecException("未设置目标仓");
                                }
                                if (exOrder.ServiceTypeId == null)
                                {
                                    throw new MellatecException("转仓件未设置服务费类型");
                                }
                                // Customer freight above zero requires a payment time; orders with
                                // zero freight skip this check.
                                if (exOrder.ShouldCustomerAbroadFreight > 0)
                                {
                                    if (exOrder.PayFreightOn == null)
                                    {
                                        throw new MellatecException("转仓件未支付服务费");
                                    }
                                }
                                // Each box linked to the order's items is checked. Any box with
                                // freight due but no payment time blocks the whole sign-in.
                                var boxIds = context.TransnationalExpressOrderItems.Where(p =>p.TransnationalId == exOrder.TransnationalId && p.BoxId != null).Select(p => p.BoxId).ToList();
                                if(boxIds.Count > 0)
                                {
                                    var unpaidBox = context.StockOutBoxes.FirstOrDefault(p => boxIds.Contains(p.BoxId) && p.ShouldIncomeCN2THFreightAmount > 0 && p.PayFreightOn == null);
                                    if (unpaidBox != null)
                                    {
                                        throw new MellatecException("箱子号未扣费，无法操作");
                                    }
                                }
                                // The first listed box supplies the collect id that is passed to
                                // BaseCheck and stored on the record. If no such box exists or it
                                // has no collect id, the sign-in is refused.
                                var orderBox = context.StockOutBoxes.FirstOrDefault(p => p.BoxId == boxIds.FirstOrDefault());
                                if (orderBox?.CollectUniqueId == null)
                                {
                                    throw new MellatecException("未能找到集包信息");
                                }
                                var cartype = BaseCheck(context, TransferSignEnum.转仓件, exOrder.UniqueId, tempBusinessNo, (Guid)orderBox.CollectUniqueId, dto.StorageId,
                                    exOrder.TargetWarehouseId, out targetStorageId);
                                var targetWarehouseId = GetTargetWarehouse(context, cartype, targetStorageId) ?? exOrder.TargetWarehouseId.Value;
                                AddTransferSignRecord(context, tempBusinessNo, exOrder.UniqueId, TransferSignEnum.转仓件, dto.IsShare,
                                    warehouseId, dto.StorageId, targetWarehouseId, targetStorageId, orderBox.CollectUniqueId,false, cartype);
                                // The order is marked complete and an operation record is appended
                                // in the same save, so the status change and its log are written
                                // together.
                                exOrder.StatuId = (byte)TransnationalOrderStatusEnum.转仓完成;
                                context.TransnationalOrderOperationRecords.AddObject(new TransnationalOrderOperationRecord
                                {
                                    UniqueId = Guid.NewGuid(),
                                    TransnationalId = exOrder.TransnationalId,
                                    TypeId = (byte)TransnationalOrderStatusEnum.转仓完成,
                                    OperationTime = DateTime.Now,
                                    OperationById = _user.UserId,
                                    OperationByName = _user.NativeName,
                                    Remark = "中转签收操作"
                                }) ;
                            }
                            else
                            {
                                // A suffixed number is cut at the first dash, so 898335574269-2
                                // becomes 898335574269. The stripped value is also what the sign
                                // records store.
                                if (tempBusinessNo.Contains("-"))//898335574269-2
                                {
                                    tempBusinessNo = tempBusinessNo.Split('-')[0];
                                }
                                // Local express numbers are searched only within the last month, a
                                // narrower window than the six months used for transfer-warehouse
                                // orders.
                                limiteDate = DateTime.Now.AddMonths(-1);
                                //本土单
                                var express = context.BusinessExpresses.FirstOrDefault(p => 
                                p.ExpressNo == tempBusinessNo && p.CreatedOn > limiteDate) ?? throw new MellatecException("未找到记录");

                                // The express must already be linked to a collect box before it
                                // can be signed in.
                                if (!context.Express2CollectBoxes.Any(m => m.ExpressId == express.ExpressId)) {
                                    throw new MellatecException("本土单未集包，无法扫描");
                                }
                                var expressExtend = context.BusinessExpressExtends.FirstOrDefault(p => p.ExpressId == express.ExpressId);
                                // Without an extend row, both the hand-delivery flag and the
                                // special flag are taken as false.
                                var isHandDelivery = expressExtend?.IsDeliverGoods??false;
                                // Unlike the box branches, the car type comes from GetCarType
                                // using the storage, the target warehouse and the two flags. A
                                // null result means the storage has no usable loading
                                // configuration.
                                var cartype = GetCarType(dto.StorageId, express.TargetWarehouseId, out targetStorageId, isHandDelivery,expressExtend?.IsSpecial ?? false) ?? throw new MellatecException("当前库区还未配置装车类型信息或者配置信息缺失，请联系管理员配置");
                                // Here GetTargetWarehouse also receives false and the signing
                                // warehouse; a null result falls back to the express's own target
                                // warehouse.
                                var targetWarehouseId = GetTargetWarehouse(context, cartype, targetStorageId, false, warehouseId) ?? express.TargetWarehouseId;

                                int signNumber = 0;
                                // Each split-number row gets its own sign record unless
                                // CheckTransferSignRecordByBusinessUniqueId returns true for it.
                                // For example, three rows of which two return true add one record
                                // and leave signNumber at 1.
                                var mxlist = context.BusinessExpressSplitNoes.Where(m => m.ExpressId == express.ExpressId).ToList();
                                foreach (var mx in mxlist)
                                {
                                    bool result = collectMethod.CheckTransferSignRecordByBusinessUniqueId(context, mx.Id, cartype, targetWarehouseId);
                                    if (!result)
                                    {
                                        // Local records carry no collect id and pass the
                                        // hand-delivery flag where the other branches pass false.
                                        AddTransferSignRecord(context, tempBusinessNo, mx.Id, TransferSignEnum.本地单, dto.IsShare,
                                                    warehouseId, dto.StorageId, targetWarehouseId, targetStorageId, null, isHandDelivery,cartype);
                                        signNumber++;
                                    }
                                }
                                // If every split row was skipped, or the express had none, nothing
                                // was added and the scan is refused.
                                if (signNumber <= 0)
                                {
                                    throw new MellatecException("本土件未找到待中转明细，无法操作");
                                }
                            }
                        }
                    }
                }
                // One save commits the sign record and any status changes made in the matched
                // branch; if no row is written, the call fails.
                if ((context.SaveChanges()) <= 0)
                {
                    throw new MellatecException("操作失败");
                }
            }
            return new TransferOfSendGoodResponse { };
        }



    }
}
