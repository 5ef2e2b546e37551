/*
 * Serves transfer load-car work for warehouse handlers: a paged list of load-car records, the scan
 * rows of one record, a sign-off detail view, and a scan-in that links a scanned number to a
 * bag-out record. The list and scan-row queries pass parameters to stored procedures on the Right
 * database and map the returned tables to response entities. GetTransferOfDetail uses the ERP
 * context to resolve a load-car detail to its stock-out record, points the request at that record,
 * and then reuses GetTransferOfMoveWarehouse for the scan rows. AddTransferOfMoveWarehouse
 * validates the record and its transfer sign, tries the scanned number against several item kinds
 * in a fixed order, and finishes with one SaveChanges.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using PelbeRex.Wms.Core;
using PelbeRex.Wms.Services;
using Newtonsoft.Json;
using Mellatec;
using Mellatec.Api.Domain;
using Mellatec.Api.Enums;
using Mellatec.Api.Request.Admin;
using Mellatec.Api.Request.Admin.Transfer;
using Mellatec.Api.Response.Admin;
using Mellatec.Api.Response.Admin.Transfer;
using Mellatec.Data.Passport.SqlClient;
using Mellatec.Data.SqlClient;
using Mellatec.Portal;
using Mellatec.Portal.ApiClient;
using Mellatec.Utilities;

namespace PelbeRex.AdminApi.Core
{
    public partial class TransferManage
    {
        private readonly BackgroundUser _user;

        private readonly string _deviceId;

        /// <summary>
        /// Stores the caller and device id in readonly fields; they are set once here and cannot
        /// change afterwards.
        /// </summary>
        public TransferManage(BackgroundUser user, string deviceId)
        {
            _user = user;
            _deviceId = deviceId;
        }

        /// <summary>
        /// 获取转运装车单的列表（搬运工的转运管理）
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        public TransferOfQueryListResponse TransferOfQueryList(PelbeRex.AdminApi.Core.Dtos.TransferOfQueryListDto dto)
        {
            // Only date types 1, 2 and 3 are accepted, and any other value fails before the
            // database is called; the value is later sent as @DataType.
            if (dto.TransferDateType != 1 && dto.TransferDateType != 2 && dto.TransferDateType != 3)
            {
                throw new ArgumentException("输入参数值错误", "TransferDateType");
            }
            long? userId = default(long?);
            // When IsFlag is false the query is narrowed to dto.UserId; when it is true, @UserId
            // is sent as null.
            if (!dto.IsFlag)
            {
                userId = dto.UserId;
            }
            // The page index is decremented, so page 1 is sent as 0. A value of zero or below is
            // sent unchanged. This change is made on the caller's dto.
            if (dto.PageIndex > 0)
            {
                dto.PageIndex--;
            }
            SqlParameter[] pars = {
                                      new SqlParameter("@UserId",userId),
                                      new SqlParameter("@PageSize",dto.PageSize),
                                      new SqlParameter("@PageIndex",dto.PageIndex),
                                      new SqlParameter("@WarehouseId",dto.WarehouseId),
                                      new SqlParameter("@TargetWarehouseId",dto.TargetWarehouseId),
                                      new SqlParameter("@StartDate",dto.StartDate),
                                      new SqlParameter("@EndDate",dto.EndDate),
                                      new SqlParameter("@OrderNo",dto.OrderNo),
                                      new SqlParameter("@ExOrderNo",dto.ExOrderNo),
                                      new SqlParameter("@CollectOrderNo",dto.CollectNo),
                                      new SqlParameter("@BoxSerialNo",dto.BoxNo),
                                      new SqlParameter("@CollBoxNo",dto.CollectBoxNo),
                                      new SqlParameter("@CheckOrderNo",dto.LocalNo),
                                      new SqlParameter("@MergeNo",dto.MergeNo),
                                      new SqlParameter("@DataType",dto.TransferDateType),
            new SqlParameter("@StatuId",dto.Status),
                                      new SqlParameter("@Language",dto.Language)
                                  };
            // The procedure is read as returning two tables: table 0 holds the page rows and table
            // 1 holds a single cell with the total count. If table 1 has no row, reading Rows[0]
            // throws.
            var ds = DB.GetDataSet(DB.DataBase.Right, "dbo.GetAbroadTransferLoadCarList", pars);
            // The status and date-type lists are chosen from the upper-cased language, so Language
            // must not be null here or ToUpper throws.
            return new TransferOfQueryListResponse
            {
                Count = Convert.ToInt32(ds.Tables[1].Rows[0][0]),
                DetailsList = ds.Tables[0].ToEntityList<TransferOfQueryListResponse.DetailList>(),
                StatusList = GetStatusList(dto.Language.ToUpper()),
                DateTypeList = GetDateTypeList(dto.Language.ToUpper())
            };
        }

        /// <summary>
        /// 出库扫描记录接口 （车辆完成出库之后的记录查看）
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        public TransferOfMoveWarehouseResponse GetTransferOfMoveWarehouse(TransferOfMoveWarehouseRequest dto)
        {
            // The record id must parse as a GUID. It is sent to the procedure as @RecordId.
            if (!Guid.TryParse(dto.RecordUniqueId, out Guid recordUniqueId))
            {
                throw new ArgumentException("输入参数值错误", "RecordUniqueId");
            }
            SqlParameter[] pars = {
                                      new SqlParameter("@RecordId",recordUniqueId),
                                      new SqlParameter("@Language",dto.Language)
                                  };
            // Table 0 must hold at least one row with a SerialNo column. Table 1 holds every scan
            // row of the record, and paging is applied below in memory.
            var ds = DB.GetDataSet(DB.DataBase.Right, "dbo.GetAbroadTransferCarRecordDetails", pars);
            var list = ds.Tables[1].ToEntityList<TransferOfMoveWarehouseResponse.DetailList>();
            // Count is the total before paging. The page is ordered by newest LoadCarTime and is
            // one-based here: with PageIndex 2 and PageSize 20, rows 21 to 40 are returned. With
            // PageIndex 0 the skip is negative, which Skip treats as zero.
            return new TransferOfMoveWarehouseResponse
            {
                SerialNo = ds.Tables[0].Rows[0]["SerialNo"]?.ToString(),
                Count = list.Count(),
                DetailsList = list.OrderByDescending(m => m.LoadCarTime).Skip((dto.PageIndex - 1) * dto.PageSize).Take(dto.PageSize).ToList()
            };
        }

        /// <summary>
        /// 签收详情
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        public TransferOfDetailResponse GetTransferOfDetail(TransferOfMoveWarehouseRequest dto)
        {
            // The id given here is the unique id of a load-car detail, not of the stock-out
            // record.
            if (!Guid.TryParse(dto.RecordUniqueId, out Guid uniqueId))
            {
                throw new ArgumentException("输入参数值错误", "RecordUniqueId");
            }
            AbroadStockOutCardRecord erpRecord;
            List<string> erpUrls;
            // Every value needed later is copied into locals inside this block, because the
            // context is disposed before the response is built.
            using (ErpEntities context = new ErpEntities())
            {
                //找到转运装卡明细
                AbroadTransferLoadCarDetail loadCarDetail = context.AbroadTransferLoadCarDetails.FirstOrDefault(m => m.UniqueId == uniqueId);
                // An unknown load-car detail yields an empty response instead of an error.
                if (loadCarDetail == null)
                {
                    return new TransferOfDetailResponse();
                }
                //根据装卡记录找到出库签收记录
                erpRecord = context.AbroadStockOutCardRecords.FirstOrDefault(m => m.UniqueId == loadCarDetail.BusinessUniqueId);
                // A load-car detail whose business id matches no stock-out record also yields an
                // empty response.
                if (erpRecord == null)
                {
                    return new TransferOfDetailResponse();
                }
                // The request is pointed at the stock-out record's id, so the call below returns
                // that record's scan rows. This overwrites the caller's dto.
                dto.RecordUniqueId = loadCarDetail.BusinessUniqueId.ToString();
                //获取此出库记录的图片
                erpUrls = context.AbroadTransferReleaseImages.Where(m => m.BusinessUniqueId == loadCarDetail.BusinessUniqueId).Select(m => m.ImageUrl).ToList();
            }
            // This runs after the context is disposed. It uses its own stored procedure and still
            // needs the same Language and paging values.
            var transferInfo = GetTransferOfMoveWarehouse(dto);
            // The site is looked up by the record's target warehouse, and only the first match is
            // kept. The name and address follow the language: EN and KH pick the English or KH
            // fields, and anything else picks the default ones. decimal.Parse throws if LatSize or
            // LngSize is not numeric text.
            return new TransferOfDetailResponse
            {
                Count = transferInfo.Count,
                SerialNo = erpRecord.SerialNo,
                //图片地址
                PictureUrlList = erpUrls,
                DetailsList = transferInfo.DetailsList,
                WarehouseSites = expressService.GetWarehouseTypeId(new List<int> { erpRecord?.TargetWarehouseId ?? default(int) }).Result.Select(m =>
                    new TransferOfDetailResponse.WarehouseSite
                    {
                        HouseNumUrl = string.Empty,
                        Contacts = dto.Language.ToUpper() == "EN" ? m.WarehouseEnName : dto.Language.ToUpper() == "KH" ? m.WarehouseKhName : m.WareHouseName,
                        ContactsOfTel = m.Tel,
                        ContactsOfAddress = dto.Language.ToUpper() == "EN" ? m.EnAddress : dto.Language.ToUpper() == "KH" ? m.KhAddress : m.Address,
                        LatSize = decimal.Parse(m.LatSize),
                        LngSize = decimal.Parse(m.LngSize)
                    }).FirstOrDefault()
            };
        }

        /// <summary>
        /// 转运装车 添加接口（搬运工扫出库件/集包件） 
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        public TransferOfMoveWarehouseResponse AddTransferOfMoveWarehouse(TransferOfMoveWarehouseRequest dto)
        {
            // BusinessNo is the scanned number. The branches below decide whether it is a collect
            // box, a print box, a logistics box, an express order or a local express number.
            if (string.IsNullOrEmpty(dto.BusinessNo))
            {
                throw new ArgumentNullException("BusinessNo", "输入参数值不能为空");
            }
            if (!Guid.TryParse(dto.RecordUniqueId, out Guid recordUniqueId))
            {
                throw new ArgumentException("输入参数值错误", "RecordUniqueId");
            }
            var res = new TransferOfMoveWarehouseResponse();
            using (ErpEntities context = new ErpEntities())
            {
                #region 校验
                // The record must be a bag-out card that has neither been shipped nor paid. Either
                // timestamp being set blocks any further scanning into it.
                var transferRecord = context.AbroadStockOutCardRecords.FirstOrDefault(p => p.UniqueId == recordUniqueId && p.CardTypeId == (int)CardType.BagOut) ?? throw new MellatecException("未找到记录");
                if (transferRecord.StockOutOn != null)
                {
                    throw new MellatecException("已发货，无法操作");
                }
                if (transferRecord.PayFreightOn != null)
                {
                    throw new MellatecException("已付款，无法操作");
                }
                // The serial number is set first, but the caller only receives it if every check
                // and the save below succeed.
                res.SerialNo = transferRecord.SerialNo;
                //找到中转记录
                var collectUniqueId = (context.StockOutCollect2AbroadCardRecords.FirstOrDefault(m => m.RecordId == transferRecord.UniqueId && m.DeletionStateCode == (int)GeneralEnum.False) ?? throw new MellatecException("未找到记录")).CollectUniqueId;
                // The collect id comes from the record's undeleted collect link. The sign used is
                // the undeleted move-car transfer sign of that collect, and it supplies the sign
                // storage, the target warehouse and the target storage.
                var sign = context.TransferSignRecords.FirstOrDefault(m => !m.DeletionStateCode && m.StatusEnumValue == (int)TranferEnum.TransferSignOfMoveCar && m.BusinessUniqueId == collectUniqueId);
                // A missing sign and a sign without a sign storage both end here.
                if (sign?.SignStorageId == null)
                {
                    throw new MellatecException("未能找到签收库区");
                }
                //通过中转获得签收库区
                long signStorageId = (long)sign.SignStorageId;
                if (sign == null)
                {
                    throw new MellatecException("未能找到目标仓库");
                }
                int targetWarehouseId = sign.TargetWarehouseId;
                //获得目标库区
                if (sign?.TargetStorageId == null)
                {
                    throw new MellatecException("未能找到目标库区");
                }
                // The target storage must be set on the sign; its value, the sign storage and the
                // target warehouse are passed to every check below.
                long targetStorageId = (long)sign.TargetStorageId;
                #endregion

                #region 扫描业务
                //通过集包号找到集包件
                var collectBox = context.StockOutCollectBoxes.FirstOrDefault(p => p.CollectSerialNo == dto.BusinessNo);
                // Lookups run in a fixed order: collect box serial, then print box or print
                // collect number, then a stock-out box without a target warehouse, then an express
                // order from the last six months, and last a local express number. The first match
                // wins, so later kinds are never tried for that number.
                if (collectBox != null)
                {
                    // kclxid starts at 1 and becomes 12 only when print-label info exists and has
                    // a website id. It is used both as the check type and as the link type.
                    byte kclxid = 1;
                    var printLabelInfo = publicMethod.GetPrintWarehouseNameNew(collectBox.WarehouseId);
                    if (printLabelInfo != null)
                    {
                        if (printLabelInfo.WebsiteId == null)
                        {
                            kclxid = 1;
                        }
                        else
                        {
                            kclxid = 12;
                        }
                    }
                    // A collect box passes its own unique id as both the item id and the collect
                    // id.
                    BaseCheck(context, kclxid, collectBox.UniqueId, signStorageId, targetWarehouseId, targetStorageId, collectBox.UniqueId, true);
                    //插入关联表
                    InsertStockOut2CardRecord(context, recordUniqueId, collectBox.UniqueId, kclxid, dto.DeviceId, CardType.BagOut);
                }
                else
                {
                    //集包件-打印箱号
                    var priBox = context.StockInOrderPrintBoxDetails.FirstOrDefault(p => p.PringBoxNo == dto.BusinessNo || p.PrintCollectNo == dto.BusinessNo);
                    if (priBox != null)
                    {
                        // The printed box must map to a stock-out box that has a target warehouse.
                        // That box supplies the collect id.
                        var outBox = context.StockOutBoxes.FirstOrDefault(p => p.BoxSerialNo == priBox.BoxSerialNo && p.TargetWarehouseId != null);
                        if (outBox == null)
                        {
                            throw new MellatecException("未找到物流件信息");
                        }
                        BaseCheck(context, (byte)CollectionBoxType.SortingCenter2CollectBox, priBox.UniqueId, signStorageId, targetWarehouseId, targetStorageId, outBox.CollectUniqueId, true);
                        //插入关联表
                        InsertStockOut2CardRecord(context, recordUniqueId, priBox.UniqueId, (int)CollectionBoxType.SortingCenter2CollectBox, dto.DeviceId, CardType.BagOut);
                    }
                    else
                    {
                        //物流件
                        var logBox = context.StockOutBoxes.FirstOrDefault(p => p.BoxSerialNo == dto.BusinessNo && p.TargetWarehouseId == null);
                        // Only boxes with no target warehouse match here, so a box number is not
                        // also taken up by the printed-box branch above.
                        if (logBox != null)
                        {
                            BaseCheck(context, (byte)CollectionBoxType.WarehouseBox, logBox.UniqueId, signStorageId, targetWarehouseId, targetStorageId, logBox.CollectUniqueId, true);
                            //插入关联表
                            InsertStockOut2CardRecord(context, recordUniqueId, logBox.UniqueId, (int)CollectionBoxType.WarehouseBox, dto.DeviceId, CardType.BagOut);
                        }
                        else
                        {
                            //获得数据截至时间
                            var limiteDate = DateTime.Now.AddMonths(-6);
                            //运单号
                            var exOrder = context.TransnationalExpressOrders.FirstOrDefault(p => p.OrderNo == dto.BusinessNo && p.CreatedOn >= limiteDate);
                            // Orders older than six months are not matched and fall through to the
                            // local-number branch.
                            if (exOrder != null)
                            {
                                var boxIds = context.TransnationalExpressOrderItems.Where(p => p.TransnationalId == exOrder.TransnationalId && p.BoxId != null).Select(p => p.BoxId).ToList();
                                // The collect id is taken from the stock-out box of the first item
                                // on the order that has a box; an order without one is refused.
                                var orderBox = context.StockOutBoxes.FirstOrDefault(p => p.BoxId == boxIds.FirstOrDefault()) ?? throw new MellatecException("未找到物流件信息");
                                BaseCheck(context, (byte)CollectionBoxType.StockIn, exOrder.UniqueId, signStorageId, targetWarehouseId, targetStorageId, orderBox.CollectUniqueId, false);
                                //插入关联表
                                InsertStockOut2CardRecord(context, recordUniqueId, exOrder.UniqueId, (int)CollectionBoxType.StockIn, dto.DeviceId, CardType.BagOut);
                            }
                            else
                            {
                                //本土单号
                                if (dto.BusinessNo.Contains("-"))
                                {
                                    // Any suffix after the first hyphen is dropped, so "A123-2"
                                    // becomes "A123". This also changes the caller's dto.
                                    dto.BusinessNo = dto.BusinessNo.Split('-')[0];
                                }
                                //获得数据截至时间
                                limiteDate = DateTime.Now.AddMonths(-1);
                                // Only warehouse-bill expresses created within the last month are
                                // matched. Anything else ends the scan with "record not found".
                                var express = context.BusinessExpresses.Where(p => p.ExpressNo == dto.BusinessNo && p.CreatedOn > limiteDate && p.SourceId == (int)SourceEnum.WarehouseBill).FirstOrDefault() ?? throw new MellatecException("未找到记录");
                                //判断是否集包
                                var isCollected = context.Express2CollectBoxes.Where(m => m.ExpressId == express.ExpressId).Any();
                                // A local express must already be in a collect box before it can
                                // be scanned.
                                if (!isCollected)
                                {
                                    throw new MellatecException("本土单未集包，无法扫描");
                                }
                                //查询干线送货上门
                                var expressExtend = context.BusinessExpressExtends.Where(p => p.ExpressId == express.ExpressId).FirstOrDefault();
                                // An express marked for trunk-line home delivery is refused here.
                                if (expressExtend?.IsDeliverGoods == true)
                                {
                                    throw new MellatecException("干线送货上门只能新扫入到一个中转单");
                                }
                                //判断本土件和目的仓库是否存在
                                if (express.TargetWarehouseId != targetWarehouseId)
                                {
                                    // The express and the transfer sign must name the same target
                                    // warehouse.
                                    throw new MellatecException("目标仓不一致，无法操作");
                                }
                                //处理
                                var signNumber = 0;
                                // Every split number of the express needs a transfer sign, and a
                                // single missing one aborts the whole scan. Split numbers already
                                // recorded under the sign storage are skipped, and only new ones
                                // are linked and counted.
                                var splitNos = context.BusinessExpressSplitNoes.Where(m => m.ExpressId == express.ExpressId);
                                foreach (var item in splitNos)
                                {
                                    //判断本土件是否存在中转签收记录
                                    if (!collectMethod.CheckTransferSignRecordByBusinessUniqueId(context, item.Id, CardType.BagOut, express.TargetWarehouseId))
                                    {
                                        throw new MellatecException("未操作中转签收，无法操作");
                                    }
                                    if (!CheckIsExistByOrderNo(context, (byte)CollectionBoxType.SortingOrderNo, signStorageId, item.Id))
                                    {
                                        //添加签收明细记录表
                                        InsertStockOut2CardRecord(context, recordUniqueId, item.Id, (int)CollectionBoxType.SortingOrderNo, dto.DeviceId, CardType.BagOut);
                                        // For example, with three split numbers of which two are
                                        // already recorded, one link is added and signNumber ends
                                        // at 1.
                                        signNumber++;
                                    }
                                }
                                //判断待出库明细中是否还有该签收件
                                if (signNumber <= 0)
                                {
                                    // Reached when no split number was newly linked, either
                                    // because all were already recorded or because the express has
                                    // none.
                                    throw new MellatecException("本土件未找到待中转明细，无法操作");
                                }
                            }
                        }
                    }
                }
                #endregion

                // The work queued on the context is written here in one save. Zero affected rows
                // is reported as a failure.
                if (context.SaveChanges() <= 0)
                {
                    throw new MellatecException("操作失败");
                }
            }
            // Only SerialNo is filled in; Count and DetailsList keep their defaults.
            return res;
        }
    }
}
