/*
 * Handles scans for transfer-of-detail loading cards and the lookup that comes before merging a
 * transfer sign record. AddTransferOfDetail checks the scanned number against six kinds of item in
 * a fixed order: collection bag, print box, logistics box, transfer order, local express, then
 * merge number. The first match is checked against the card's target warehouse, its transfer-sign
 * state and earlier scans, and is then linked to the card. One SaveChanges at the end writes all
 * changes together. GetTransferOfMerge checks a sign record's ownership and state, then builds its
 * summary from one row of GetTransferOfSendGoodList.
 */
#pragma warning disable 1591
using System.Linq;

namespace PelbeRex.AdminApi.Core
{
    public partial class TransferManage
    {
        /// <summary>
        /// Links one scanned business number to the loading card named by RecordUniqueId. Every
        /// branch that fails throws before SaveChanges, so a rejected scan writes nothing.
        /// </summary>
        public Mellatec.Api.Response.Admin.Transfer.TransferOfMoveWarehouseResponse AddTransferOfDetail(Mellatec.Api.Request.Admin.Transfer.TransferOfMoveWarehouseRequest dto)
        {
            if (string.IsNullOrEmpty(dto.BusinessNo))
                throw new System.ArgumentNullException("BusinessNo", "输入参数值不能为空");
            // RecordUniqueId must be a parseable Guid string; the parsed value is the only key
            // used to find the card.
            if (!System.Guid.TryParse(dto.RecordUniqueId, out System.Guid recordUniqueId))
                throw new System.ArgumentException("输入参数值错误", "RecordUniqueId");
            var res = new Mellatec.Api.Response.Admin.Transfer.TransferOfMoveWarehouseResponse();
            using (var ctx = new Mellatec.Data.SqlClient.ErpEntities())
            {
                // The card must exist and be of the TransferOfDetail card type; a card of another
                // type is reported the same as a missing one.
                var card = ctx.AbroadStockOutCardRecords.FirstOrDefault(p => p.UniqueId == recordUniqueId && p.CardTypeId == (byte)Mellatec.Api.Enums.CardType.TransferOfDetail) ?? throw new Mellatec.MellatecException("未找到记录");
                // A card that already has StockOutOn or PayFreightOn set is locked against new
                // scans.
                if (card.StockOutOn != null)
                    throw new Mellatec.MellatecException(100, 245, 8, dto.Language);
                if (card.PayFreightOn != null)
                    throw new Mellatec.MellatecException("已付款，无法操作");
                // .Value throws if the card has no target warehouse. Keeping the result as int?
                // lets later comparisons against nullable target fields compile, and a null field
                // there counts as a mismatch.
                int? targetWarehouseId = card.TargetWarehouseId.Value;
                //1.收集包
                var stockOutCollectBox = ctx.StockOutCollectBoxes.FirstOrDefault(p => p.CollectSerialNo == dto.BusinessNo);
                // The branches are exclusive and tried in order, so a number that matches a
                // collection bag is never tried as a box, order or express number.
                if (stockOutCollectBox != null)
                {
                    if (stockOutCollectBox.TargetWarehouseId != targetWarehouseId)
                        throw new Mellatec.MellatecException("目标仓不一致，无法操作");
                    // Each item must already have a transfer sign record for this card type and
                    // target warehouse before it can be loaded.
                    if (!collectMethod.CheckTransferSignRecordByBusinessUniqueId(ctx, stockOutCollectBox.UniqueId, Mellatec.Api.Enums.CardType.TransferOfDetail, targetWarehouseId.Value))
                        throw new Mellatec.MellatecException("未操作中转签收，无法操作");
                    // Duplicates are found by bound type, target warehouse and item id, not by
                    // card, so the same bag cannot be loaded onto two cards for the same target.
                    if (CheckIsExistByCarRecord(ctx, (byte)Mellatec.Api.Enums.OutboundBoundType.收集包号, targetWarehouseId.Value, stockOutCollectBox.UniqueId))
                        throw new Mellatec.MellatecException("已存在,请勿重复扫描");

                    InsertStockOut2CardRecord(ctx, card.UniqueId, stockOutCollectBox.UniqueId, (byte)Mellatec.Api.Enums.OutboundBoundType.收集包号, dto.DeviceId, Mellatec.Api.Enums.CardType.TransferOfDetail);
                }
                else
                {
                    //2.打包箱号
                    var priBox = ctx.StockInOrderPrintBoxDetails.FirstOrDefault(p => p.PringBoxNo == dto.BusinessNo || p.PrintCollectNo == dto.BusinessNo);
                    // A print box matches on either PringBoxNo or PrintCollectNo, so both printed
                    // numbers resolve to the same detail row.
                    if (priBox != null)
                    {
                        // The target warehouse is read from the outbound box with the same
                        // BoxSerialNo and a non-null target. The sign and duplicate checks below
                        // still key on the print box's own UniqueId.
                        var outBox = ctx.StockOutBoxes.FirstOrDefault(p => p.BoxSerialNo == priBox.BoxSerialNo && p.TargetWarehouseId != null) ?? throw new Mellatec.MellatecException("未找到物流件信息");
                        if (outBox.TargetWarehouseId != targetWarehouseId)
                            throw new Mellatec.MellatecException("目标仓不一致，无法操作");
                        if (!collectMethod.CheckTransferSignRecordByBusinessUniqueId(ctx, priBox.UniqueId, Mellatec.Api.Enums.CardType.TransferOfDetail, targetWarehouseId.Value))
                            throw new Mellatec.MellatecException("未操作中转签收，无法操作");
                        if (CheckIsExistByCarRecord(ctx, (byte)Mellatec.Api.Enums.OutboundBoundType.打印箱号, targetWarehouseId.Value, priBox.UniqueId))
                            throw new Mellatec.MellatecException("已存在,请勿重复扫描");
                        InsertStockOut2CardRecord(ctx, card.UniqueId, priBox.UniqueId, (byte)Mellatec.Api.Enums.OutboundBoundType.打印箱号, dto.DeviceId, Mellatec.Api.Enums.CardType.TransferOfDetail);
                    }
                    else//3.物流件号
                    {
                        // Only boxes with a null TargetWarehouseId reach this branch, because
                        // boxes with a target were already resolved through the print-box lookup
                        // above.
                        var logBox = ctx.StockOutBoxes.FirstOrDefault(p => p.BoxSerialNo == dto.BusinessNo && p.TargetWarehouseId == null);
                        if (logBox != null)
                        {
                            // With no target on the box, its current WarehouseId is what must
                            // match the card's target.
                            if (logBox.WarehouseId != targetWarehouseId)
                                throw new Mellatec.MellatecException("目标仓不一致，无法操作");
                            if (!collectMethod.CheckTransferSignRecordByBusinessUniqueId(ctx, logBox.UniqueId, Mellatec.Api.Enums.CardType.TransferOfDetail, targetWarehouseId.Value))
                                throw new Mellatec.MellatecException("未操作中转签收，无法操作");
                            if (CheckIsExistByCarRecord(ctx, (byte)Mellatec.Api.Enums.OutboundBoundType.箱子号, targetWarehouseId.Value, logBox.UniqueId))
                                throw new Mellatec.MellatecException("已存在,请勿重复扫描");
                            // A box whose collection bag was already scanned into a record for
                            // this target is rejected, so the same goods are not loaded twice.
                            // A box in no collection bag skips this check.
                            if (logBox.CollectUniqueId != null && CheckIsExistByCarRecord(ctx, (byte)Mellatec.Api.Enums.OutboundBoundType.收集包号, targetWarehouseId.Value, logBox.CollectUniqueId.Value))
                                throw new Mellatec.MellatecException("已存在,请勿重复扫描");

                            InsertStockOut2CardRecord(ctx, card.UniqueId, logBox.UniqueId, (byte)Mellatec.Api.Enums.OutboundBoundType.箱子号, dto.DeviceId, Mellatec.Api.Enums.CardType.TransferOfDetail);
                            // Only a box in the 转仓装车 status moves to 转仓入库; a box in any other
                            // status keeps its status after being linked.
                            if (logBox.InStockStatusId == (byte)Mellatec.Api.Enums.InStockStatusType.转仓装车)
                                logBox.InStockStatusId = (byte)Mellatec.Api.Enums.InStockStatusType.转仓入库;
                        }
                        else
                        {
                            //4.转仓件
                            var limiteDate = System.DateTime.Now.AddMonths(-6);
                            // Orders created more than six months ago are not matched, so an old
                            // reused order number falls through to the local-express branch.
                            var exOrder = ctx.TransnationalExpressOrders.FirstOrDefault(p => p.OrderNo == dto.BusinessNo && p.CreatedOn >= limiteDate);
                            if (exOrder != null)
                            {
                                if (exOrder.TargetWarehouseId == null)
                                    throw new Mellatec.MellatecException("未设置目标仓");
                                if (exOrder.ServiceTypeId == null)
                                    throw new Mellatec.MellatecException("转仓件未设置服务费类型");
                                // Payment is required only when the order carries a positive
                                // ShouldCustomerAbroadFreight; zero or negative freight skips the
                                // check.
                                if (exOrder.ShouldCustomerAbroadFreight > 0)
                                {
                                    if (exOrder.PayFreightOn == null)
                                        throw new Mellatec.MellatecException("转仓件未支付服务费");
                                }
                                // The order's target warehouse is compared with the card's only
                                // when the current user works at the 德邦转仓 warehouse.
                                if (_user.WorkingWarehouseId == (int)Mellatec.Api.Enums.WarehouseType.德邦转仓)
                                {
                                    if (exOrder.TargetWarehouseId.Value != targetWarehouseId)
                                        throw new Mellatec.MellatecException("目标仓不一致，无法操作");

                                }
                                // Collects the non-null BoxIds of the order's items, so the
                                // freight check below covers every box packed in this order.
                                var input = new
                                {
                                    boxIds = ctx.TransnationalExpressOrderItems.Where(p => p.TransnationalId == exOrder.TransnationalId && p.BoxId != null).Select(p => p.BoxId).ToList()
                                };
                                // With no boxes the query is skipped. Otherwise one box with
                                // positive CN-to-TH freight and no PayFreightOn blocks the whole
                                // order.
                                if (input.boxIds.Count > 0)
                                {
                                    var deductionNotComplete = ctx.StockOutBoxes.FirstOrDefault(p => input.boxIds.Contains(p.BoxId) &&
                                        p.ShouldIncomeCN2THFreightAmount > 0 && p.PayFreightOn == null);
                                    if (deductionNotComplete != null)
                                        throw new Mellatec.MellatecException("箱子号未扣费，无法操作");
                                }
                                // A receipt-sign operation record is needed only when the order's
                                // warehouse differs from the card's warehouse. An order at the
                                // card's own warehouse passes without one.
                                if (exOrder.WarehouseId != card.WarehouseId && !ctx.TransnationalOrderOperationRecords
                                     .Any(p => p.TransnationalId == exOrder.TransnationalId && p.TypeId == (byte)Mellatec.Api.Enums.TransnationalExpressOrderType.收件签收))
                                {
                                    throw new Mellatec.MellatecException("转仓件未操作签收，无法操作");
                                }
                                if (!collectMethod.CheckTransferSignRecordByBusinessUniqueId(ctx, exOrder.UniqueId, Mellatec.Api.Enums.CardType.TransferOfDetail, targetWarehouseId.Value))
                                    throw new Mellatec.MellatecException("未操作中转签收，无法操作");
                                if (CheckIsExistByCarRecord(ctx, (byte)Mellatec.Api.Enums.OutboundBoundType.转仓件号, targetWarehouseId.Value, exOrder.UniqueId))
                                    throw new Mellatec.MellatecException("已存在,请勿重复扫描");
                                InsertStockOut2CardRecord(ctx, card.UniqueId, exOrder.UniqueId, (byte)Mellatec.Api.Enums.OutboundBoundType.转仓件号, dto.DeviceId, Mellatec.Api.Enums.CardType.TransferOfDetail);
                                // Beside the card link, the order gets an operation-history row
                                // and its status is set to 转仓装车. Both are saved by the SaveChanges
                                // at the end.
                                ctx.TransnationalOrderOperationRecords.AddObject(new Mellatec.Data.SqlClient.TransnationalOrderOperationRecord
                                {
                                    UniqueId = System.Guid.NewGuid(),
                                    TransnationalId = exOrder.TransnationalId,
                                    TypeId = (byte)Mellatec.Api.Enums.TransnationalExpressOrderType.转仓装车,
                                    OperationTime = System.DateTime.Now,
                                    OperationById = _user.UserId,
                                    OperationByName = _user.NativeName,
                                    Remark = "扫描中转装车"
                                });
                                exOrder.StatuId = (byte)Mellatec.Api.Enums.TransnationalExpressOrderType.转仓装车;
                            }
                            else
                            {
                                //5.本土件
                                if (dto.BusinessNo.Contains("-"))
                                    dto.BusinessNo = dto.BusinessNo.Split('-')[0];
                                // By this point dto.BusinessNo has been cut at its first hyphen,
                                // so "A100-2" is looked up as "A100". The merge-number lookup
                                // below also uses the cut value. The express window is one month
                                // and strict, where the transfer-order window above is six months
                                // and inclusive.
                                limiteDate = System.DateTime.Now.AddMonths(-1);
                                var express = ctx.BusinessExpresses.FirstOrDefault(p => p.ExpressNo == dto.BusinessNo && p.CreatedOn > limiteDate);
                                if (express != null)
                                {
                                    // A local express must already be in a collection box and must
                                    // not be flagged for trunk-line delivery to the door.
                                    if (!ctx.Express2CollectBoxes.Any(m => m.ExpressId == express.ExpressId))
                                        throw new Mellatec.MellatecException("本土单未集包，无法扫描");
                                    var gxExpress = ctx.BusinessExpressExtends.FirstOrDefault(p => p.ExpressId == express.ExpressId);
                                    if (gxExpress?.IsDeliverGoods == true)
                                        throw new Mellatec.MellatecException("干线送货上门只能新扫入到一个中转单中");
                                    if (express.TargetWarehouseId != targetWarehouseId)
                                        throw new Mellatec.MellatecException("目标仓不一致，不能一起中转装车");

                                    // Counts the split numbers that were actually linked. It
                                    // decides whether the scan added anything new.
                                    var operationNumber = 0;
                                    var splitNos = ctx.BusinessExpressSplitNoes.Where(m => m.ExpressId == express.ExpressId);
                                    foreach (var item in splitNos)
                                    {
                                        // express.TargetWarehouseId equals the card's target at
                                        // this point, because of the check just above.
                                        if (!collectMethod.CheckTransferSignRecordByBusinessUniqueId(ctx, item.Id, Mellatec.Api.Enums.CardType.TransferOfDetail, express.TargetWarehouseId))
                                            throw new Mellatec.MellatecException("未操作中转签收，无法操作");
                                        // A split number already loaded for this target is
                                        // skipped, not rejected. Re-scanning a partly loaded
                                        // express therefore adds only the remaining parts, and
                                        // each part still needs its own sign record.
                                        if (CheckIsExistByCarRecord(ctx, (byte)Mellatec.Api.Enums.OutboundBoundType.单号明细编号, express.TargetWarehouseId, item.Id))
                                            continue;
                                        InsertStockOut2CardRecord(ctx, card.UniqueId, item.Id, (byte)Mellatec.Api.Enums.OutboundBoundType.单号明细编号, dto.DeviceId, Mellatec.Api.Enums.CardType.TransferOfDetail);
                                        operationNumber++;
                                    }
                                    // If every split number was already loaded, or the express has
                                    // none, the scan fails, so a repeat scan of a fully loaded
                                    // express is reported.
                                    if (operationNumber <= 0)
                                        throw new Mellatec.MellatecException("该本土件未找到待中转的明细");
                                }
                                else
                                {
                                    // The last fallback treats the number as a merge number,
                                    // matching only records in the normal deletion state. When
                                    // nothing matches, the coded exception for this case is
                                    // thrown.
                                    var merger = ctx.StockOutCollect2AbroadCardRecords.FirstOrDefault(p => p.MergeNO == dto.BusinessNo && p.DeletionStateCode == (byte)Mellatec.Api.Enums.DeletionStateCodeType.正常) ?? throw new Mellatec.MellatecException(100, 245, 23, dto.Language);

                                    // A merge record whose RecordId is not Guid.Empty is already
                                    // attached to a card and cannot be scanned again.
                                    if (merger.RecordId != System.Guid.Empty)
                                        throw new Mellatec.MellatecException("已扫描，无法操作！");
                                    // The target warehouse of the merge is taken from the card of
                                    // its first child record.
                                    var tempDetail = ctx.StockOutCollect2AbroadCardRecords.FirstOrDefault(m => m.ParentId == merger.UniqueId);
                                    var cardTemp = ctx.AbroadStockOutCardRecords.FirstOrDefault(m => m.UniqueId == tempDetail.RecordId);
                                    if (cardTemp.TargetWarehouseId != targetWarehouseId)
                                        throw new Mellatec.MellatecException("目标仓不一致，不能一起中转装车");
                                    // The parent and all its children are moved onto this card, so
                                    // one scan loads the whole merge.
                                    merger.RecordId = card.UniqueId;

                                    var details = ctx.StockOutCollect2AbroadCardRecords.Where(m => m.ParentId == merger.UniqueId);
                                    foreach (var item in details)
                                    {
                                        item.RecordId = card.UniqueId;
                                    }
                                }
                            }
                        }
                    }

                }

                // Commits every insert and update from the branch taken. If nothing was written
                // the call fails, even when all checks passed.
                if (ctx.SaveChanges() <= 0)
                    throw new Mellatec.MellatecException("操作失败");
            }

            return res;
        }

        /// <summary>
        /// Returns summary details of a transfer-of-detail sign record that is still free to be
        /// merged, found by its business order number.
        /// </summary>
        public Mellatec.Api.Response.Admin.Transfer.TransferOfMergeResponse GetTransferOfMerge(Mellatec.Api.Request.Admin.Transfer.TransferOfMergeRequest dto)
        {
            if (string.IsNullOrEmpty(dto.BusinessNo))
                throw new System.ArgumentException("输入参数值不能为空", "BusinessNo");

            DataSourceDto dataInfo = null;
            using (var ctx = new Mellatec.Data.SqlClient.ErpEntities())
            {
                // Only sign records that are not deleted and have the TransferOfDetail car type
                // are considered; the first match is used.
                var sign = ctx.TransferSignRecords.FirstOrDefault(m => m.BusinessOrderNo == dto.BusinessNo
                    && !m.DeletionStateCode
                    && m.CarTypeEnumValue == (byte)Mellatec.Api.Enums.CardType.TransferOfDetail) ?? throw new Mellatec.MellatecException("业务单号未找到或者已删除");
                // A record created by another user can be used only if it is marked as shared.
                if (sign.CreatedById != _user.UserId)
                {
                    if (sign.IsShare != true)
                        throw new Mellatec.MellatecException("不属于共享数据或者不属于当前用户，无法操作");
                }

                // A record is refused if it already belongs to a merge, is itself a merge record,
                // or has already produced a transfer order.
                if (sign.MergeParentUniqueId != null)
                    throw new Mellatec.MellatecException("已生成和包记录，无法操作");
                if (sign.BusinessEnumValue == (byte)Mellatec.Api.Enums.CollectBoundForwarderEnums.出库单和包号)
                    throw new Mellatec.MellatecException("当前业务单号是和包记录，无法操作");
                if (sign.StatusEnumValue == (byte)Mellatec.Api.Enums.TransferSignStatusEnums.已生成)
                    throw new Mellatec.MellatecException("已生成中转单，无法操作");

                // Asks GetTransferOfSendGoodList for the first page of ten rows, filtered to this
                // sign record's UniqueId, with the language code upper-cased. The total count is
                // discarded and First takes the single row wanted.
                dataInfo = GetTransferOfSendGoodList(1, 10, 0, dto.Language.ToUpper(), sign.UniqueId, true, out _).First();
            }

            // The response is built after the context is disposed, from the DataSourceDto fields
            // only, so no further database access happens here.
            return new Mellatec.Api.Response.Admin.Transfer.TransferOfMergeResponse
            {
                ModelInfo = new Mellatec.Api.Response.Admin.Transfer.TransferOfMergeResponse.Model()
                {
                    UniqueId = dataInfo.UniqueId,
                    BusinessNo = dataInfo.BusinessOrderNo,
                    BusinessTypeName = dataInfo.BusinessEnumText,
                    TransferTypeName = dataInfo.CarTypeName,
                    WareHouseName = dataInfo.SignWarehouse,
                    TargetWarehouseName = dataInfo.TargetWarehouse,
                    SignName = dataInfo.CreatedByName,
                    SignTime = dataInfo.CreatedOn,
                    IsShare = dataInfo.IsShare,
                    TargetWarehouseId = dataInfo.TargetWarehouseId,
                    StorageId = dataInfo.SignStorageId
                }
            };
        }
    }
}
#pragma warning restore 1591
