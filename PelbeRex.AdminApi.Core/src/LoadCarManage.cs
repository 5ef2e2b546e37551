/*
 * Manages the loading of transfer orders onto vehicles. A load record in
 * AbroadTransferLoadCarRecords groups orders from AbroadStockOutCardRecords through detail rows in
 * AbroadTransferLoadCarDetails, which are soft-deleted. LoadCarOfAddMain creates a record in
 * Loading status with its first order, LoadCarOfAddDetail adds further orders while it stays
 * Loading, and LoadCarOfRemove takes one out again. LoadCarOfSendGood moves the record and its
 * orders to Delivery, after which LoadCarOfEdit can change carrier data and LoadCarOfReturn can
 * pull a single order back to Received. Reads go through stored procedures on the Erp database,
 * and writes go through one ErpEntities context per call, saved by a single SaveChanges.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using Mellatec;
using Mellatec.Api;
using Mellatec.Api.Domain;
using Mellatec.Api.Enums;
using Mellatec.Api.Request;
using Mellatec.Api.Request.Admin;
using Mellatec.Api.Request.Admin.Transfer;
using Mellatec.Api.Response;
using Mellatec.Api.Response.Admin;
using Mellatec.Api.Response.Admin.Transfer;
using Mellatec.Data.SqlClient;
using Mellatec.Utilities;
using PelbeRex.Wms.Core;
using PelbeRex.Wms.Services;
using Mellatec.Data;
namespace PelbeRex.AdminApi.Core
{
    /// <summary>
    /// The user and rights passed to the constructor are read by every method, so stamps and
    /// offered actions depend on the instance a call is made on.
    /// </summary>
    public  class LoadCarManage
    {
        /// <summary>
        /// Its UserId and NativeName fill the created-, modified-, deleted- and delivery-by fields,
        /// and UserId is also passed to the list procedure.
        /// </summary>
        private readonly BackgroundUser _user;
        private readonly string _deviceId;
        /// <summary>
        /// Right ids held by the caller; LoadCarOfDetail checks 107 before offering edit and 105
        /// before offering dispatch.
        /// </summary>
        private readonly List<int> _rights;
        /// <summary>
        /// Static, so one PublicMethod instance is shared by all LoadCarManage instances; it
        /// answers the warehouse lookups made before an order is loaded.
        /// </summary>
        private static PublicMethod publicMethod = new PublicMethod();
        public LoadCarManage( BackgroundUser user, string deviceId, List<int> Rights)
        {
            _user = user;
            _deviceId = deviceId;
            _rights = Rights;
        }
        #region 装车管理

        /// <summary>
        /// 查询装车记录
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
             public LoadCarOfQueryListResponse LoadCarOfQueryList(LoadCarOfQueryListRequest dto)
        {

            // A missing or malformed route id becomes Guid.Empty, which is passed to the procedure
            // as is rather than rejected.
            if (!Guid.TryParse(dto.RouteId, out var routeId))
                routeId = Guid.Empty;
            const DB.DataBase db = DB.DataBase.Erp;
            const string storedProName = "dbo.GetAbroadTransferLoadCarRecord";
            // Defaults before the call: PageSize 0 becomes 10; PageIndex is 1-based for the caller
            // and 0-based for the procedure, so 3 is sent as 2 and 0 or less as 0; an empty
            // StartDate means one month before now and an empty EndDate is sent as null. Non-empty
            // dates go through DateTime.Parse, which throws on text it cannot read.
            var pms = new[]
            {
                new SqlParameter("@PageSize",dto.PageSize==0?10:dto.PageSize),
                new SqlParameter("@PageIndex",dto.PageIndex>0?dto.PageIndex-1:0),
                new SqlParameter("@StartDate",string.IsNullOrEmpty(dto.StartDate)?DateTime.Now.AddMonths(-1):DateTime.Parse(dto.StartDate)),
                new SqlParameter("@EndDate",string.IsNullOrEmpty(dto.EndDate)?(DateTime?)null:DateTime.Parse(dto.EndDate)),
                new SqlParameter("@OrderNo",dto.TransferNo),
                new SqlParameter("@CollectOrderNo",dto.SerialNo),
                new SqlParameter("@RouteId",routeId),
                new SqlParameter("@Language",dto.Language),
                new SqlParameter("@UserId",_user.UserId)
            };
            var result = DB.GetDataSet(db, storedProName, pms);
            // The first result set holds the total number of matching records, the second the page.
            var list = result.Tables[1].ToEntityList<LoadCarOfQueryListResponse.DetailList>();
            // Expects the procedure's first table to hold at least one row; Rows[0] throws on an
            // empty table.
            return new LoadCarOfQueryListResponse
            {
                Count = Convert.ToInt32(result.Tables[0].Rows[0][0]),
                DetailsList = list
            };

        }

        /// <summary>
        /// 根据Id获取装车详情
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
           public LoadCarOfDetailResponse LoadCarOfDetail(LoadCarOfDetailRequest dto)
        {

            // Unlike the list query, a bad id is rejected here rather than replaced with
            // Guid.Empty.
            if (!Guid.TryParse(dto.RecordUniqueId, out Guid uniqueId))
                throw new ArgumentException("输入参数值错误", nameof(dto.RecordUniqueId));

            // PageSize 0 becomes 10 and is written back into the request; PageIndex stays 1-based
            // and gets no default.
            if (dto.PageSize == 0)
                dto.PageSize = 10;
            const DB.DataBase db = DB.DataBase.Erp;
            const string storedProName = "dbo.AbroadTransferLoadCar";
            var pms = new[]
            {
                new SqlParameter("@RecordId",uniqueId),
                new SqlParameter("@Language",dto.Language),
              
        
            };
            var result = DB.GetDataSet(db, storedProName, pms);
            var dt = result.Tables[0];
            // The first table holds the load record and the second its orders; an unknown id
            // yields an empty response rather than an error.
            if (dt.Rows.Count == 0)
                return new LoadCarOfDetailResponse();
            var row = dt.Rows[0];
            var tempDetails = new List<TransferOfQueryListResponse.DetailList>();
            // All order rows are built before paging, which happens in memory at the end, so Count
            // below is the total number of orders, not the page length.
            foreach (DataRow detailRow in result.Tables[1].Rows)
            {
                // Guid.Parse and Convert.ToInt32 throw if DetailUniqueId or StatuId comes back
                // empty or malformed; only CreatedOn falls back, to default(DateTime), when empty.
                tempDetails.Add(new TransferOfQueryListResponse.DetailList
                {
                    UniqueId = Guid.Parse(detailRow["DetailUniqueId"].ToString()),
                    TransferNo = detailRow["TransferNO"].ToString(),
                    WareHouseName = detailRow["WarehouseName"].ToString(),
                    TargetWarehouseName = detailRow["TargetWarehouseName"].ToString(),
                    OperationName = detailRow["CreatedByName"].ToString(),
                    OperationTime = string.IsNullOrEmpty(detailRow["CreatedOn"].ToString()) ? default(DateTime) : DateTime.Parse(detailRow["CreatedOn"].ToString()),
                    StatuId = Convert.ToInt32(detailRow["StatuId"].ToString()),
                    StatuName = detailRow["StatuName"].ToString()
                });
            }

            // Flags compare the StatuId text with the enum's numeric text. Edit needs Delivery
            // status and right 107, dispatch needs Loading and right 105, and scan needs Loading
            // without a right check. Paging example: PageIndex 2, PageSize 10 skips the 10 newest
            // orders and takes the next 10; PageIndex 0 gives a negative skip, which Skip treats
            // as zero.
            return new LoadCarOfDetailResponse
            {
                ShowEdite = row["StatuId"].ToString() == ((byte)LoadCarStatu.Delivery).ToString() && _rights.Contains(107),
                ShowScan = row["StatuId"].ToString() == ((byte)LoadCarStatu.Loading).ToString(),
                ShowSendGood = row["StatuId"].ToString() == ((byte)LoadCarStatu.Loading).ToString()&&_rights.Contains(105),
                Count = tempDetails.Count,
                CarNumName = row["CarNumber"].ToString(),
                DriverName = row["CarrierContact"].ToString(),
                DriverTel = row["CarrierMobile"].ToString(),
                SendGoodTime = string.IsNullOrEmpty(row["DeliveryOn"].ToString())?(DateTime?)null:DateTime.Parse(row["DeliveryOn"].ToString()),
                RouteName = row["RouteId"].ToString(),
                StatusId = Convert.ToInt32(row["StatuId"].ToString()),
                DetailsList = tempDetails.OrderByDescending(m => m.OperationTime).Skip((dto.PageIndex - 1) * dto.PageSize).Take(dto.PageSize).ToList()
            };

        }

        /// <summary>
        /// 根据Id编辑装车单主表信息
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        public LoadCarOfEditResponse LoadCarOfEdit(LoadCarOfEditRequest dto)
        {

            // Carrier data may only change after dispatch, and all three text fields are required
            // before the database is touched.
            if (!Guid.TryParse(dto.RecordUniqueId, out Guid uniqueId))
                throw new ArgumentException("输入参数值错误", nameof(dto.RecordUniqueId));

            if (string.IsNullOrEmpty(dto.CarNumName))
                throw new ArgumentNullException(nameof(dto.CarNumName), "输入参数值不能为空");
            if (string.IsNullOrEmpty(dto.DriverName))
                throw new ArgumentNullException(nameof(dto.DriverName), "输入参数值不能为空");
            if (string.IsNullOrEmpty(dto.DriverTel))
                throw new ArgumentNullException(nameof(dto.DriverTel), "输入参数值不能为空");

            using (var entities = new ErpEntities())
            {
                // The record must be in Delivery status; otherwise nothing is changed.
                var loadCarMain = entities.AbroadTransferLoadCarRecords.FirstOrDefault(m => m.UniqueId == uniqueId) ?? throw new MellatecException("未找到记录");
                if (loadCarMain.StatuId != (byte)LoadCarStatu.Delivery)
                {
                    throw new MellatecException("非正在派送状态无法操作");
                }
                // These assignments reach the database only at SaveChanges, so the throw below for
                // a missing SendGoodTime discards them.
                loadCarMain.ModifiedById = _user.UserId;
                loadCarMain.ModifiedOn = DateTime.Now;
                loadCarMain.ModifiedByName = _user.NativeName;
                loadCarMain.CarNumber = dto.CarNumName;
                loadCarMain.CarrierContact = dto.DriverName;
                loadCarMain.CarrierMobile = dto.DriverTel;
                // SendGoodTime is required, as in the dispatch call.
                if (dto.SendGoodTime == null)
                    throw new ArgumentNullException(nameof(dto.SendGoodTime), "输入参数值不能为空");
                loadCarMain.DeliveryOn = dto.SendGoodTime.Value;
                // Only details not soft-deleted count, so orders already taken off this load are
                // left untouched.
                var tempDetailsOfBusinessId = entities.AbroadTransferLoadCarDetails.Where(m => m.RecordUniqueId == uniqueId&&m.DeletionStateCode==(byte)DeletionStateCode.Normal).Select(m => m.BusinessUniqueId).ToList();
                var detailEntities = entities.AbroadStockOutCardRecords.Where(m => tempDetailsOfBusinessId.Contains(m.UniqueId)).ToList();
                // Each linked order gets the record's vehicle number (kept in CardOrderNo),
                // driver, phone and stock-out time, so order and record stay in step; order status
                // is not changed here.
                detailEntities.ForEach(M =>
                {
                    M.CardOrderNo = dto.CarNumName;
                    M.CarrierContact = dto.DriverName;
                    M.CarrierMobile = dto.DriverTel;
                    M.StockOutOn = dto.SendGoodTime.Value;
                });
                // Record and order changes commit together; zero affected rows is treated as
                // failure.
                if (entities.SaveChanges() <= 0)
                    throw new MellatecException("操作失败");
            }

            return new LoadCarOfEditResponse();

        }

        /// <summary>
        /// 装车添加进装车单明细
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
           public LoadCarOfAddDetailResponse LoadCarOfAddDetail(LoadCarOfAddDetailRequest dto)
        {
            // Adds one more order, found by its serial number, to an existing load record that is
            // still loading.
            if (!Guid.TryParse(dto.RecordUniqueId, out Guid uniqueId))
                throw new ArgumentException("输入参数值错误", nameof(dto.RecordUniqueId));

            if (string.IsNullOrEmpty(dto.TransferNo))
                throw new ArgumentNullException(nameof(dto.TransferNo), "输入参数值不能为空");

            // One timestamp serves for every row written in this call.
            var opTime = DateTime.Now; //本次操作的统一时间； 
            var orderNo = dto.TransferNo;
            using (var entities = new ErpEntities())
            {
                // TargetWarehouseId must have a value, since .Value below throws
                // InvalidOperationException otherwise.
                var transferMain = entities.AbroadStockOutCardRecords.FirstOrDefault(m => m.SerialNo == orderNo) ?? throw new MellatecException("未找到记录");
                //待付款状态检测、中转公司单据检测  
                if (publicMethod.IsOtherAgentWarehouse(transferMain.TargetWarehouseId.Value))
                {
                    // Payment gate: when the target is another agent's warehouse, an order with no
                    // freight payment date that is still ToBePaid is refused; a paid order or any
                    // other status passes.
                    if (!transferMain.PayFreightOn.HasValue)
                    {
                        if (transferMain.StatuId == (byte)TransferStatus.ToBePaid)
                        {
                            throw new MellatecException("未付款，无法操作");
                        }
                    }
                }
                
                // An order may sit on only one load at a time; an active detail for it on any
                // record blocks it.
                if (entities.AbroadTransferLoadCarDetails.Any(m => m.BusinessUniqueId == transferMain.UniqueId && m.DeletionStateCode == (byte)DeletionStateCode.Normal))         //只允许未发车 
                {
                    throw new MellatecException("已装车，无法操作");
                }
                // The order checks come first, so an unknown record is only reported for an order
                // that passes them.
                var loadCarMain = entities.AbroadTransferLoadCarRecords.FirstOrDefault(m => m.UniqueId == uniqueId) ?? throw new MellatecException("未找到记录");

                if (loadCarMain.StatuId != (byte)LoadCarStatu.Loading)
                {
                    throw new MellatecException("非等待派送状态，无法操作");
                }
                var route = entities.AbroadTransportationRoutes.FirstOrDefault(p => p.UniqueId == loadCarMain.RouteId);
                // For a route with IsSelf set, a target warehouse whose WarehouseTypeId is not 1
                // must belong to that same route; with no route row, or another kind of route,
                // nothing is checked.
                if (route != null && route.IsSelf)
                {
                  var targetWarehouseInfo= publicMethod.GetPrintWarehouseNameNew(transferMain.TargetWarehouseId ?? 0);
                    if (targetWarehouseInfo.WarehouseTypeId != 1)
                    {
                        if (targetWarehouseInfo.RouteId != route.UniqueId)

                        {
                            throw new MellatecException("目标仓不在路线中，请重新选择路线");
                        }
                     
                    }
                }

                // Warehouse names are copied into the detail row; a missing warehouse leaves the
                // name null.
                var warehouseInfo = entities.Warehouses.FirstOrDefault(p => p.WarehouseId == transferMain.WarehouseId);
                var targetWarehouse = entities.Warehouses.FirstOrDefault(p => p.WarehouseId == transferMain.TargetWarehouseId);
                entities.AbroadTransferLoadCarDetails.AddObject(new AbroadTransferLoadCarDetail
                {
                    UniqueId = Guid.NewGuid(),
                    RecordUniqueId = uniqueId,
                    BusinessUniqueId = transferMain.UniqueId,
                    CreatedOn = opTime,
                    CreatedByName = _user.NativeName,
                    CreatedById = _user.UserId,
                    DeletionStateCode = (byte)DeletionStateCode.Normal,
                    WarehouseName = warehouseInfo?.WareHouseName,
                    TargetWarehouseName = targetWarehouse?.WareHouseName
                });

                //改变该转单的状态修改为已装车
                transferMain.CardTypeId = (byte)BusinessType.Transfer;
                // The order becomes Transfer type and Loaded and takes the record's route, so it
                // matches the load it joined.
                transferMain.StatuId = (byte)TransferStatus.Loaded;
                transferMain.RouteId = loadCarMain.RouteId;
                // Detail row and order change are saved together.
                if (entities.SaveChanges() <= 0)
                    throw new MellatecException("操作失败");
            }
            return new LoadCarOfAddDetailResponse();
        }

        /// <summary>
        /// 装车添加进装车单主表
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
          
            public LoadCarOfAddMainResponse LoadCarOfAddMain(LoadCarOfAddMainRequest dto)
        {
            // The TryParse result is not checked: an empty or malformed route id leaves routeId as
            // Guid.Empty, which selects the route lookup below.
            Guid.TryParse(dto.RouteId, out Guid routeId);
            if (string.IsNullOrEmpty(dto.TransferNo))
                throw new ArgumentNullException(nameof(dto.TransferNo), "输入参数值不能为空");
            var orderNo = dto.TransferNo;
            var opTime = DateTime.Now; //本次操作的统一时间，

            // The record id is made before saving so the detail row can point to it, and it is
            // returned so later calls to LoadCarOfAddDetail can add orders to this record.
            Guid mainUUID = Guid.NewGuid();
            using (var entities = new ErpEntities())
            {
                var transferMain = entities.AbroadStockOutCardRecords.FirstOrDefault(m => m.SerialNo == orderNo) ?? throw new MellatecException("未找到记录");
                //待付款状态检测 、中转公司单据检测 
                if (publicMethod.IsOtherAgentWarehouse(transferMain.TargetWarehouseId.Value))
                {
                    // Same payment gate as in LoadCarOfAddDetail: an unpaid ToBePaid order for
                    // another agent's warehouse is refused.
                    if (!transferMain.PayFreightOn.HasValue)
                    {
                        if (transferMain.StatuId == (byte)TransferStatus.ToBePaid)
                        {
                            throw new MellatecException("未付款，无法操作");
                        }
                    }
                }
                
                // Same rule as in LoadCarOfAddDetail: an order already on an active load cannot
                // start a new one.
                if (entities.AbroadTransferLoadCarDetails.Any(m => m.BusinessUniqueId == transferMain.UniqueId && m.DeletionStateCode == (byte)DeletionStateCode.Normal))         //只允许未发车 
                    throw new MellatecException("已装车，无法操作");

                // With no route from the caller, the target warehouse's route is used, and if that
                // has none the caller must pick one. Example: an empty RouteId and a target
                // warehouse on route R put both the new record and the order on R.
                if (routeId == Guid.Empty)//无指定路线
                {
                   
                    var targetWarehouseInfo = publicMethod.GetPrintWarehouseNameNew(transferMain.TargetWarehouseId ?? 0);
                    if (targetWarehouseInfo.RouteId == null)
                        throw new MellatecException("中转单的目标仓未指定线路，请手动选择线路");
                    routeId =targetWarehouseInfo.RouteId.GetValueOrDefault();
                }
                // The order's state is set to match the new record: Transfer type, Loaded, and the
                // chosen route.
                transferMain.CardTypeId = (byte)BusinessType.Transfer;
                transferMain.StatuId = (byte)TransferStatus.Loaded;
                transferMain.RouteId = routeId;



                var warehouseInfo = entities.Warehouses.FirstOrDefault(p => p.WarehouseId == transferMain.WarehouseId);
                var targetWarehouse = entities.Warehouses.FirstOrDefault(p => p.WarehouseId == transferMain.TargetWarehouseId);
                // The record starts in Loading with a serial number from DB.GetSequenceNo and
                // warehouse ids of 0; vehicle, driver and phone are stored as given, even empty,
                // and are only required at dispatch or edit.
                entities.AbroadTransferLoadCarRecords.AddObject(new AbroadTransferLoadCarRecord
                {
                    UniqueId = mainUUID,
                    RouteId = routeId,
                    CarTypeId = (byte)LoadCarType.Transfer,
                    StatuId = (byte)LoadCarStatu.Loading,
                    SerialNo = DB.GetSequenceNo<string>("AbroadTransferLoadCarRecord", "SerialNo"),
                    WarehouseId = 0,
                    TargetWarehouseId = 0,
                    CarNumber = dto.CarNumName,
                    CarrierContact = dto.DriverName,
                    CarrierMobile = dto.DriverTel,
                    CreatedOn = opTime,
                    CreatedById = _user.UserId,
                    CreatedByName = _user.NativeName
                });
                entities.AbroadTransferLoadCarDetails.AddObject(new AbroadTransferLoadCarDetail
                {
                    UniqueId = Guid.NewGuid(),
                    RecordUniqueId = mainUUID,
                    BusinessUniqueId = transferMain.UniqueId,
                    CreatedOn = opTime,
                    CreatedByName = _user.NativeName,
                    CreatedById = _user.UserId,
                    DeletionStateCode = (byte)DeletionStateCode.Normal,
                    WarehouseName = warehouseInfo?.WareHouseName,
                    TargetWarehouseName = targetWarehouse?.WareHouseName
                });
                // Record, first detail and order change are saved together.
                if (entities.SaveChanges() <= 0)
                    throw new MellatecException("操作失败");

            }
            return new LoadCarOfAddMainResponse
            {
                RecordUniqueId = mainUUID.ToString()
            };

        }

        /// <summary>
        /// 装车移出
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
            public LoadCarOfRemoveResponse LoadCarOfRemove(LoadCarOfRemoveRequest dto)
        {
            // Here RecordUniqueId names a detail row, not a load record: the lookup below matches
            // it against the detail's own UniqueId.
            if (!Guid.TryParse(dto.RecordUniqueId, out var uniqueId))
                throw new ArgumentException("输入参数值错误", nameof(dto.RecordUniqueId));
            var deleteMain = false;
            var rtnMsg = string.Empty;
            using (var entities = new ErpEntities())
            {
                // Soft-deleted details are not found, so removing the same detail twice fails with
                // not found.
                var loadCarDetail = entities.AbroadTransferLoadCarDetails.FirstOrDefault(p => p.UniqueId == uniqueId && p.DeletionStateCode == (byte)DeletionStateCode.Normal);
                if (loadCarDetail == null)
                    throw new MellatecException("未找到记录");

                var loadCarMain = entities.AbroadTransferLoadCarRecords.FirstOrDefault(p => p.UniqueId == loadCarDetail.RecordUniqueId);
                if (loadCarMain == null) throw new MellatecException("未找到记录");

                // Orders may only be taken off while the record is loading; after dispatch
                // LoadCarOfReturn is the way back.
                if (loadCarMain.StatuId != (byte)LoadCarStatu.Loading)
                {
                    throw new MellatecException("非等待派送状态，无法操作");
                }

                // Counts the record's other active details. Example: if the only active detail is
                // the one being removed, the count is 0, so the record itself is hard-deleted
                // while the detail is only marked deleted.
                if (entities.AbroadTransferLoadCarDetails.Count(m => m.RecordUniqueId == loadCarMain.UniqueId && m.DeletionStateCode == (byte)DeletionStateCode.Normal && m.UniqueId != uniqueId) == 0)//最后一条明细
                {
                    deleteMain = true;
                    entities.AbroadTransferLoadCarRecords.DeleteObject(loadCarMain);
                }
                loadCarDetail.DeletionStateCode = (byte)DeletionStateCode.Deleted;
                loadCarDetail.DeletionOn = DateTime.Now;
                loadCarDetail.DeletionById = _user.UserId;
                loadCarDetail.DeletionByName = _user.NativeName;

                // A missing order does not stop the removal; the detail is still marked deleted.
                var mainInfo = entities.AbroadStockOutCardRecords.FirstOrDefault(p => p.UniqueId == loadCarDetail.BusinessUniqueId);
                if (mainInfo != null)
                {
                    // The order's carrier fields and route are cleared, and it goes back to
                    // received, as on return, so it can be loaded again.
                    mainInfo.StatuId = (byte)TransferStatus.Received;
                    mainInfo.CardOrderNo = string.Empty;
                    mainInfo.CarrierContact = string.Empty;
                    mainInfo.CarrierMobile = string.Empty;
                    mainInfo.RouteId = null;
                    mainInfo.StockOutOn = null;
                    mainInfo.StockOutByName = null;
                }
                if (entities.SaveChanges() <= 0)
                    throw new MellatecException("操作失败");
                // The message tells the caller when the whole record went away with its last
                // detail.
                rtnMsg = "操作成功" + (deleteMain ? ";当前是最后一条明细，对应装车单已删除" : string.Empty);
            }

            return new LoadCarOfRemoveResponse()
            {
                Message = rtnMsg

            };

        }

        /// <summary>
        /// 发车
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        public LoadCarOfSendGoodResponse LoadCarOfSendGood(LoadCarOfEditRequest dto)
        {
            // Dispatch reuses the edit request; vehicle, driver, phone and time are all required
            // before the record is loaded.
            if (!Guid.TryParse(dto.RecordUniqueId, out Guid uniqueId))
                throw new ArgumentException("输入参数值错误", nameof(dto.RecordUniqueId));

            if (string.IsNullOrEmpty(dto.CarNumName))
                throw new ArgumentNullException(nameof(dto.CarNumName), "输入参数值不能为空");
            if (string.IsNullOrEmpty(dto.DriverName))
                throw new ArgumentNullException(nameof(dto.DriverName), "输入参数值不能为空");
            if (string.IsNullOrEmpty(dto.DriverTel))
                throw new ArgumentNullException(nameof(dto.DriverTel), "输入参数值不能为空");
            if (dto.SendGoodTime == null)
                throw new ArgumentNullException(nameof(dto.SendGoodTime), "输入参数值不能为空");
            using (var entities = new ErpEntities())
            {
                var loadCarMain = entities.AbroadTransferLoadCarRecords.FirstOrDefault(p => p.UniqueId == uniqueId) ?? throw new MellatecException("未找到记录");
                // Only a loading record can be dispatched, so a second dispatch of the same record
                // fails.
                if (loadCarMain.StatuId != (byte)LoadCarStatu.Loading)
                {
                    throw new MellatecException("已装车，无法操作");
                }

                // The record moves from Loading to Delivery, which is the state LoadCarOfEdit and
                // LoadCarOfReturn require.
                loadCarMain.StatuId = (byte)LoadCarStatu.Delivery;
                loadCarMain.DeliveryById = _user.UserId;
                loadCarMain.DeliveryByName = _user.NativeName;
                loadCarMain.DeliveryOn = dto.SendGoodTime;
                loadCarMain.CarrierContact = dto.DriverName;
                loadCarMain.CarrierMobile = dto.DriverTel;
                loadCarMain.CarNumber = dto.CarNumName;
                // Left as a query rather than a list, so Entity Framework folds the Contains below
                // into one database query for the linked orders.
                var detailList = entities.AbroadTransferLoadCarDetails.Where(m => m.RecordUniqueId == loadCarMain.UniqueId && m.DeletionStateCode == (byte)DeletionStateCode.Normal).Select(m => m.BusinessUniqueId);
                var detailEntities = entities.AbroadStockOutCardRecords.Where(m => detailList.Contains(m.UniqueId)).ToList();
                // Each active order moves to Delivery and gets the record's carrier data, with the
                // dispatch time as its stock-out time.
                detailEntities.ForEach(M =>
                {

                    M.StockOutOn = dto.SendGoodTime;
                    M.StockOutByName = _user.NativeName;
                    M.StatuId = (byte)TransferStatus.Delivery;
                    M.CarrierContact = dto.DriverName;
                    M.CarrierMobile = dto.DriverTel;
                    M.CardOrderNo = dto.CarNumName;
                });
                if (entities.SaveChanges() <= 0)
                    throw new MellatecException("操作失败");
            }

            return new LoadCarOfSendGoodResponse();


        }

        /// <summary>
        /// 退回转单
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        public LoadCarOfReturnResponse LoadCarOfReturn(LoadCarOfReturnRequest dto)
        {
            // Takes one order back off a dispatched load, found by serial number, and logs the
            // reason.
            if (string.IsNullOrEmpty(dto.TransferNo))
                throw new ArgumentNullException(nameof(dto.TransferNo), "输入参数值不能为空");

            // The reason id is parsed from its string form; Enum.TryParse accepts member names or
            // numbers, so a numeric id maps to the member with that value.
            if (!Enum.TryParse<TransferScanReturnReason>(dto.ReturnReasonId.ToString(), out var returnReason))
                throw new ArgumentException("输入参数值错误", nameof(dto.ReturnReasonId));
            var orderNo = dto.TransferNo;
            var rtnMsg = string.Empty;
            var deleteMain = false;
            using (var entities = new ErpEntities())
            {
                // Only Transfer-type orders in Delivery status qualify; the message shows the name
                // of the Delivery member.
                var transferMain = entities.AbroadStockOutCardRecords.FirstOrDefault(x => x.SerialNo == orderNo && x.CardTypeId == (byte)BusinessType.Transfer) ?? throw new MellatecException("未找到记录");
                if (transferMain.StatuId != (byte)TransferStatus.Delivery)
                {
                    throw new MellatecException($"非{LoadCarStatu.Delivery}状态无法操作");
                }
                // The order's active detail and its record must both exist; otherwise the order
                // counts as not loaded.
                var loadCarDetail = entities.AbroadTransferLoadCarDetails.FirstOrDefault(m => m.BusinessUniqueId == transferMain.UniqueId && m.DeletionStateCode == (byte)DeletionStateCode.Normal) ?? throw new MellatecException("未装车，无法操作");
                var loadCarMain = entities.AbroadTransferLoadCarRecords.FirstOrDefault(m => m.UniqueId == loadCarDetail.RecordUniqueId) ?? throw new MellatecException("未装车，无法操作");
                // Only records of the Transfer load type accept returns; the record's own status
                // is not checked here, only the order's.
                if (loadCarMain.CarTypeId != (byte)LoadCarType.Transfer)
                {
                    throw new MellatecException("非中转装车类型，无法操作");
                }
                // Same last-detail rule as LoadCarOfRemove, but counted by order id: with no other
                // active order left on the record, the record is deleted.
                if (entities.AbroadTransferLoadCarDetails.Count(m => m.DeletionStateCode == (byte)DeletionStateCode.Normal && m.RecordUniqueId == loadCarMain.UniqueId && m.BusinessUniqueId != transferMain.UniqueId) == 0)
                {
                    deleteMain = true;
                    entities.AbroadTransferLoadCarRecords.DeleteObject(loadCarMain);
                }
                var opTime = DateTime.Now;
                loadCarDetail.DeletionStateCode = (byte)DeletionStateCode.Deleted;
                loadCarDetail.DeletionOn = opTime;
                loadCarDetail.DeletionByName = _user.NativeName;
                loadCarDetail.DeletionById = _user.UserId;
                // The order goes back to Received, with stock-out, carrier and route data set to
                // null so it can be loaded again.
                transferMain.StatuId = (byte)TransferStatus.Received;
                transferMain.StockOutOn = null;
                transferMain.StockOutByName = null;
                transferMain.CarrierContact = null;
                transferMain.CarrierMobile = null;
                transferMain.CardOrderNo = null;
                transferMain.RouteId = null;
                // The log entry keeps the reason's enum name as its remark and carries the same
                // time as the detail deletion.
                entities.TransferOperationLogs.AddObject(new TransferOperationLog
                {
                    UniqueId = Guid.NewGuid(),
                    BusinessUniqueId = transferMain.UniqueId,
                    OperationType = (byte)TransferOperationType.ReturnTransfer,
                    OperationOn = opTime,
                    OperationById = _user.UserId,
                    OperationByName = _user.NativeName,
                    Remark = returnReason.ToString()
                });
                if (entities.SaveChanges() <= 0)
                    throw new MellatecException("操作失败");
                // As in LoadCarOfRemove, the message notes when the record was deleted along with
                // its last detail.
                rtnMsg = "操作成功" + (deleteMain ? ";当前是最后一条明细，对应装车单已删除" : string.Empty);
            }

            return new LoadCarOfReturnResponse()
            {
                Message = rtnMsg

            };

        }
        #endregion

    }
   
}
