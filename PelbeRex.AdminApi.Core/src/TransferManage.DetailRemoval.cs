/*
 * Serves the overseas-transfer admin screens of the TransferManage class. It lists the items in a
 * logistics box with their loaded or not-loaded state. It lists soft-deleted transfer card records
 * and removes a detail entered as a number, matching that number against several record kinds in a
 * fixed order. The rest is an obsolete overseas-exception reset and dropdown data for warehouses
 * and load status. Each database method opens its own ErpEntities context and commits with one
 * SaveChanges at the end, so any throw before that point leaves nothing written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Mellatec;
using Mellatec.Api;
using Mellatec.Api.Domain.Common;
using Mellatec.Api.Enums;
using Mellatec.Api.Request.Admin.Transfer;
using Mellatec.Api.Response.Admin;
using Mellatec.Api.Response.Admin.Transfer;
using Mellatec.Data.SqlClient;
using Mellatec.Security;
using Mellatec.Utilities;
using PelbeRex.Wms.Core;

namespace PelbeRex.AdminApi.Core
{
    /// <summary>
    /// 海外转运
    /// </summary>
    public partial class TransferManage
    {
        /// <summary>
        /// 获取物流件明细列表
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        public TransferOfLogisticDetailResponse TransferOfLogisticDetail(TransferOfLogisticDetailRequest dto)
        {
            // DetailUniqueId is required; it carries the box serial as its leading segment.
            if (string.IsNullOrWhiteSpace(dto.DetailUniqueId))
                throw new ArgumentNullException("DetailUniqueId", "输入参数值不能为空");

            // Only the text before the first underscore is used, so "B100_3" queries box "B100";
            // with no underscore the whole value is taken.
            var collectBoxNo = dto.DetailUniqueId.Split('_')[0];
            List<TransferOfLogisticDetailResponse.DetailList> collectBoxNoList;
            using (ErpEntities db = new ErpEntities())
            {
                // Every print-box detail of the box is loaded into memory, because the load state
                // below is set per item and paging happens afterwards on the list.
                collectBoxNoList = db.StockInOrderPrintBoxDetails.Where(m => m.BoxSerialNo == collectBoxNo).Select(m => new TransferOfLogisticDetailResponse.DetailList()
                {
                    UniqueId = m.UniqueId,
                    BoxNo = m.BoxSerialNo,
                    WBoxNo = m.PringBoxNo,
                    LBoxNo = m.PrintCollectNo,
                }).ToList();
                // A box with no details gets a default response rather than an error.
                if (collectBoxNoList.Count == 0)
                    return new TransferOfLogisticDetailResponse();

                // An item counts as loaded when a live logistics-transfer card record points to
                // its UniqueId; Except leaves the UniqueIds with no such record.
                var sourceUniques = collectBoxNoList.Select(m => m.UniqueId).ToList();
                // An item counts as loaded only when a live logistics-transfer card record points
                // to its UniqueId.
                var existUniques = db.StockOutCollect2AbroadCardRecords.Where(m => sourceUniques.Contains(m.CollectUniqueId)
                    && m.TypeId == (byte)TransferSignEnum.物流件转运 && m.DeletionStateCode == (byte)DeletionStateCode.NoDeleted).Select(m => m.CollectUniqueId).ToList();
                var noExistList = sourceUniques.Except(existUniques).ToList();
                collectBoxNoList.ForEach(M =>
                {
                    // Language must not be null because ToUpper is called on it; "EN" gives
                    // English labels, "KH" gives Khmer-script labels and any other value gives
                    // Chinese.
                    if (noExistList.Contains(M.UniqueId))
                        M.IsLoadCar = dto.Language.ToUpper() == "EN" ? "Not loaded" : dto.Language.ToUpper() == "KH" ? "មិន\u200Bបាន\u200Bផ្ទុក" : "未装车";
                    else
                        M.IsLoadCar = dto.Language.ToUpper() == "EN" ? "Already loaded" : dto.Language.ToUpper() == "KH" ? "បាន\u200Bផ្ទុក" : "已装车";
                });
            }

            // Count is the size of the whole box, and only DetailsList is paged, ordered by BoxNo
            // descending; with PageIndex 2 and PageSize 20 it skips 20 items and takes 20.
            return new TransferOfLogisticDetailResponse()
            {
                Count = collectBoxNoList.Count(),
                DetailsList = collectBoxNoList.OrderByDescending(m => m.BoxNo).Skip((dto.PageIndex - 1) * dto.PageSize).Take(dto.PageSize).ToList()
            };
        }
        #region 明细删除管理

        /// <summary>
        /// 明细删除管理-列表
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        public TransferOfDetailRemoveListResponse GetTransferOfDetailRemove(TransferOfDetailRemoveRequest dto)
        {
            // Set from the full filtered query before paging, so it reports the total and not the
            // page size.
            int count = 0;
            List<TransferOfDetailRemoveListResponse.DetailList> detailsList;
            using (ErpEntities db = new ErpEntities())
            {
                // Only soft-deleted card records that still carry a business number are listed,
                // newest change first; the query is not run until Count and ToList below.
                var deCollect2AbroadCardDetails = db.StockOutCollect2AbroadCardRecords.Where(m => m.DeletionStateCode == (byte)DeletionStateCode.Deleted && !string.IsNullOrEmpty(m.BusinessNo)) //关联业务单号不能为空，为空的话，则自动创建的集运怎么删除都不知道外集运与什么进行关联，
                    .Select(m => new TransferOfDetailRemoveListResponse.DetailList()
                    {
                        BusinessNo = m.BusinessNo,
                        BusinessTypeId = m.TypeId,
                        OperationName = m.ModifiedByName,
                        OperationTime = m.ModifiedOn,
                        RemoveReason = m.RemoveReason
                    }).OrderByDescending(m => m.OperationTime);
                // Count runs as its own query over the whole filter, apart from the paged fetch.
                count = deCollect2AbroadCardDetails.Count();
                // PageIndex is 1-based; PageIndex 1 with PageSize 10 returns the ten latest
                // removals.
                detailsList = deCollect2AbroadCardDetails.Skip((dto.PageIndex - 1) * dto.PageSize).Take(dto.PageSize).ToList();
                detailsList.ForEach(M =>
                {
                    // The stored TypeId byte is parsed back into TransferSignEnum from its numeric
                    // text, and the result is passed through L with the request language for
                    // display.
                    M.BusinessTypeName = ((TransferSignEnum)Enum.Parse(typeof(TransferSignEnum), M.BusinessTypeId.ToString())).L(dto.Language);
                });
            }
            return new TransferOfDetailRemoveListResponse()
            {
                Count = count,
                DetailsList = detailsList
            };
        }
        /// <summary>
        /// 明细删除管理-操作-删除
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        public TransferOfDetailRemoveListResponse DeleteTransferOfDetailRemove(TransferOfDetailRemoveRequest dto)
        {
            // BusinessNo is required; it is the number the operator typed, and its record kind is
            // worked out below.
            if (string.IsNullOrWhiteSpace(dto.BusinessNo))
                throw new ArgumentNullException("BusinessNo", "输入参数值不能为空");
            // RemoveReason must not be null since Trim is called; after trimming it may be empty
            // but not longer than 200 characters.
            if (!string.IsNullOrEmpty(dto.RemoveReason.Trim()) && dto.RemoveReason.Trim().Length > 200)
                throw new ArgumentException("长度不能超过200个字符", "RemoveReason");

            // The trimmed number is matched against a chain of lookups, and the first kind that
            // matches decides which record DataBasicCheck receives.
            string orderNo = dto.BusinessNo.Trim();
            string message = string.Empty;
            using (ErpEntities db = new ErpEntities())
            {
                #region 验证是否为集运箱号
                // First choice: a live collect box whose serial equals the number.
                var collectBox = db.StockOutCollectBoxes.FirstOrDefault(p => p.CollectSerialNo == orderNo && p.DeletionStateCode == (byte)DeletionStateCode.NoDeleted);
                #endregion

                // Passed by ref to whichever DataBasicCheck call runs; its value afterwards picks
                // the extra text in the success message.
                bool isRestoreCollect = false;
                if (collectBox != null)
                {
                    DataBasicCheck(db, orderNo, collectBox.UniqueId, dto.RemoveReason.Trim(), dto.SpecialRight, ref isRestoreCollect);
                }
                else
                {
                    #region 如果不是集运箱号，验证是否为打印箱号(打印箱/集运箱)
                    // Second choice: a print-box detail matching either its print box number or
                    // its print collect number, with no deletion-state filter.
                    var priBox = db.StockInOrderPrintBoxDetails.FirstOrDefault(p => p.PringBoxNo == orderNo || p.PrintCollectNo == orderNo);
                    #endregion

                    if (priBox != null)
                    {
                        // The lookup only gates the step: a stock-out box with a target warehouse
                        // must exist for the detail's box serial, or the removal stops with an
                        // error.
                        var outBox = db.StockOutBoxes.FirstOrDefault(p => p.BoxSerialNo == priBox.BoxSerialNo && p.TargetWarehouseId != null) ?? throw new MellatecException("未找到物流件信息");
                        DataBasicCheck(db, orderNo, priBox.UniqueId, dto.RemoveReason.Trim(), dto.SpecialRight, ref isRestoreCollect);
                    }
                    else
                    {
                        #region 如果不是打印箱号，验证是否为中转箱号
                        // Third choice: a live stock-out box with no target warehouse, matched by
                        // its own serial.
                        var logBox = db.StockOutBoxes.FirstOrDefault(p => p.BoxSerialNo == orderNo && p.TargetWarehouseId == null && p.DeletionStateCode == (byte)DeletionStateCode.NoDeleted);
                        #endregion

                        if (logBox != null)
                        {
                            DataBasicCheck(db, orderNo, logBox.UniqueId, dto.RemoveReason.Trim(), dto.SpecialRight, ref isRestoreCollect);
                            // Only the pending-review status is rolled back; any other status
                            // stays as it is.
                            if (logBox.InStockStatusId == 8) //待复核
                                logBox.InStockStatusId = 5; //已出库
                        }
                        else
                        {
                            // Fourth choice: a live transnational express order with this order
                            // number.
                            var exOrder = db.TransnationalExpressOrders.FirstOrDefault(p => p.OrderNo == orderNo && p.DeletionStateCode == (byte)DeletionStateCode.NoDeleted);
                            if (exOrder != null)
                            {
                                DataBasicCheck(db, orderNo, exOrder.UniqueId, dto.RemoveReason.Trim(), dto.SpecialRight, ref isRestoreCollect);
                                // Only the first operation record found for the order is deleted.
                                var record = db.TransnationalOrderOperationRecords.FirstOrDefault(p => p.TransnationalId == exOrder.TransnationalId);
                                if (record != null)
                                {
                                    db.TransnationalOrderOperationRecords.DeleteObject(record);
                                }

                                //还原物流单的状态
                                if (exOrder.PickUpTypeId == 1)
                                {
                                    // The status is reset by pickup type; orders with other pickup
                                    // types keep their current status here.
                                    exOrder.StatuId = 11;
                                }
                                else if (exOrder.PickUpTypeId == 5)
                                {
                                    exOrder.StatuId = 14;
                                }

                                // When the current user works in the order's warehouse and a
                                // service type is set, this overrides the pickup-based status set
                                // just above.
                                if (_user.WorkingWarehouseId == exOrder.WarehouseId && exOrder.ServiceTypeId != null)
                                {
                                    if (exOrder.ServiceTypeId == 1) //转运24小时
                                    {
                                        exOrder.StatuId = 33; //转运出库待复核
                                    }
                                    else
                                    {
                                        exOrder.StatuId = 37; //转运出库已完成
                                    }
                                }
                            }
                            else
                            {
                                // The full input is kept because the express lookup uses only the
                                // part before the first hyphen, while the split-number lookup
                                // needs the whole text.
                                var inputOrderNo = orderNo;
                                if (orderNo.Contains("-"))
                                {
                                    //03090004267-BH1
                                    orderNo = orderNo.Split('-')[0];
                                }
                                // Fifth choice: a business express whose number equals the
                                // hyphen-stripped base.
                                var express = db.BusinessExpresses.FirstOrDefault(p => p.ExpressNo == orderNo);
                                if (express != null)
                                {
                                    // The split number must equal the full input, e.g.
                                    // "03090004267-BH1" under express "03090004267"; if no split
                                    // matches, an error is thrown.
                                    var splitNoModel = db.BusinessExpressSplitNoes.FirstOrDefault(m => m.ExpressId == express.ExpressId && m.SplitNo == inputOrderNo) ?? throw new MellatecException("未找到记录");
                                    DataBasicCheck(db, orderNo, splitNoModel.Id, dto.RemoveReason.Trim(), dto.SpecialRight, ref isRestoreCollect);
                                    orderNo = inputOrderNo;
                                }
                                else
                                {
                                    // Last choice: a live merge-box card record whose merge or
                                    // business number matches; if none matches the request fails
                                    // with "not found".
                                    var collectRecord = db.StockOutCollect2AbroadCardRecords.FirstOrDefault(p => (p.MergeNO == orderNo || p.BusinessNo == orderNo) && p.DeletionStateCode == (byte)DeletionStateCode.NoDeleted && p.TypeId == (byte)TransferSignEnum.MergeBox) ?? throw new MellatecException("未找到记录");
                                    DataBasicCheck(db, orderNo, collectRecord.CollectUniqueId, dto.RemoveReason.Trim(), dto.SpecialRight, ref isRestoreCollect);
                                }
                            }
                        }
                    }
                }

                // All changes made by the chosen branch are committed together, and a save that
                // affects no rows is reported as a failure.
                if (db.SaveChanges() <= 0)
                    throw new MellatecException("操作失败");
                // The suffix tells the operator that removing the last detail also removed its
                // transfer order.
                message = "操作成功" + (isRestoreCollect ? ";当前是最后一条明细，对应中转单已删除" : "");
            }
            return new TransferOfDetailRemoveListResponse()
            {
                Message = message
            };
        }
        #endregion
        #region 海外处理异常
        /// <summary>
        /// 海外处理异常
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        [Obsolete("暂无使用，作废")]
        public TransferOfLocationExecptionResponse TransferOfLocationExecption(TransferOfLocationExecptionRequest dto)
        {
            Guid recordId;
            // RecordUniqueId must be a parseable Guid.
            if (!Guid.TryParse(dto.RecordUniqueId, out recordId))
                throw new ArgumentException("输入参数值错误", "RecordUniqueId");
            using (var db = new ErpEntities())
            {
                //1、修改出库记录
                var model = db.AbroadStockOutCardRecords.FirstOrDefault(m => m.UniqueId == recordId) ?? throw new MellatecException("未找到记录");
                // The record goes back to the signed state, and its stock-out time, operator,
                // carrier, card order and route are cleared.
                model.StatuId = (byte)TransferStatuEnum.已经签收;
                model.StockOutOn = null;
                model.StockOutByName = null;
                model.CarrierContact = null;
                model.CarrierMobile = null;
                model.CardOrderNo = null;
                model.RouteId = null;
                //2、保留转运操作记录
                db.TransferOperationLogs.AddObject(new TransferOperationLog()
                {
                    UniqueId = Guid.NewGuid(),
                    BusinessUniqueId = model.UniqueId,
                    OperationType = (byte)TransferOperationLogsTypeEnum.处理海外异常,
                    OperationOn = System.DateTime.Now,
                    OperationById = _user.UserId,
                    OperationByName = _user.NativeName,
                    Remark = TransferOperationLogsTypeEnum.处理海外异常.ToString()
                });
                // The status reset and the new operation log are saved in one call.
                if (db.SaveChanges() <= 0)
                    throw new MellatecException("操作失败");
            }
            return new TransferOfLocationExecptionResponse();
        }
        #endregion

        /// <summary>
        /// 获取仓库列表（海外仓）
        /// </summary>
        /// <param name="language"></param>
        /// <returns></returns>
        public List<CommonKeyValueWithSelected<int>> GetWarehouseList(string language)
        {
            // Only overseas warehouses the user may access are offered, in sort order; "US" shows
            // the English name, "CN" the Chinese name and any other code the Khmer name, with
            // warehouse 6 preselected.
            return GetUserWarehouses(_user.UserId).Where(m => m.IsAbroad).OrderBy(m => m.SortOrder)
                .Select(m => new CommonKeyValueWithSelected<int>
                {
                    DisplayName = language == "US" ? m.WarehouseEnName : language == "CN" ? m.WarehouseName : m.WarehouseKhName,
                    Value = (int)m.WarehouseId,
                    DefaultSelect = m.WarehouseId == 6
                }).ToList();
        }

        /// <summary>
        /// 获取装车状态列表
        /// </summary>
        /// <param name="language"></param>
        /// <returns></returns>
        public List<CommonKeyValueWithSelected<int>> GetStatusList(string language)
        {
            // One entry is built for each LoadCarStatu value, using its numeric value and its name
            // localized through L.
            var enums = typeof(LoadCarStatu).GetEnumValues().OfType<LoadCarStatu>().Select(m => new CommonKeyValueWithSelected<int>
            {
                DisplayName = m.L(language),
                Value = (int)m
            }).ToList();
            // A preselected "All" entry with value 0 is put first.
            enums.Insert(0, new CommonKeyValueWithSelected<int>
            {
                DisplayName = language == "EN" ? "All" : language == "KH" ? "ទាំងអស់" : "全部",
                Value = 0,
                DefaultSelect = true
            });
            return enums;
        }
    }
}
