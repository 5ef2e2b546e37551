/*
 * Handles one scan of a collection parcel at dispatch: it either loads the parcel onto an outbound
 * check record or moves an already loaded parcel onto another record. ChinaScanCollectSerialNo
 * resolves the scanned number and checks the freight type and operation type. It then finds or
 * creates a StockOutCheckInfo and adds the parcel's piece count, volume and weight to it. The
 * parcel, its live sub-parcels when it has no boxes of its own, and the related stock-out boxes
 * are stamped with the record's id or order number, all inside one ErpEntities context and written
 * by one SaveChanges call. Failures are thrown as exceptions and turned into an error response in
 * the catch block, with a separate tip code when the parcel was already loaded.
 */
using System;
using System.Linq;
using Mellatec.Data.SqlClient;

namespace PelbeRex.AdminApi.Core
{
    public partial class AdminManage
    {
        /// <summary>
        /// On success the response carries the check record's id, order number and piece count.
        /// When req.CheckUniqueId is set it names an existing check record to add to; otherwise a
        /// new record is created. wareId is used only for a record created in the loading path.
        /// </summary>
        public Mellatec.Api.Response.Admin.GetStockOutCheckInfoResponse ChinaScanCollectSerialNo(Mellatec.Api.Request.Admin.ChinaCollectConfirmRequest req, long userId, string userName, int wareId, string language)
        {
            Mellatec.Api.Response.Admin.GetStockOutCheckInfoResponse response = new Mellatec.Api.Response.Admin.GetStockOutCheckInfoResponse();
            // Set only just before the "already loaded" exception, so the catch block can return
            // ReScanCollectionLoading instead of a generic error code.
            bool yilaiUpdate = false;
            // isSuccess becomes true only when SaveChanges reports at least one written row;
            // otherwise errorMsg holds a message that is thrown after the context is disposed.
            bool isSuccess = false;
            string errorMsg = string.Empty;
            try
            {
				// These values are copied out of the tracked entities so the response can be built
				// after the using block has disposed the context.
				Guid? newCheckUniqueId = null;
				string newOrderNo = string.Empty;
				int newPCs = 0;
                using (var ctx = new Mellatec.Data.SqlClient.ErpEntities())
                {
                    //获取集包信息
                     string reqNumber = GetCollectionNO(ctx,req.CollectSerialNo);
                    // The raw scan is first passed through GetCollectionNO, and that result is
                    // what gets matched against CollectSerialNo; FirstOrDefault takes the first
                    // row if more than one matches.
                    var entity = ctx.StockOutCollectBoxes.FirstOrDefault(p => p.CollectSerialNo == reqNumber);
                    if (entity == null)
                    {
                        throw new Exception("未找到集包信息");
                    }

                    // A scan session stays on one freight type: the request's type must equal the
                    // parcel's international freight type, and this is checked before the
                    // operation type.
                    if (entity.TranationalFreightTypeId != req.FreightTypeId)
                    {
                        throw new Exception("请扫描同一种运输方式");
                    }
                    // Only the two operations handled below are accepted, so after this check
                    // exactly one of the two branches runs.
                    if (req.TypeId != Mellatec.Api.Enums.StockOutCheckTypeEnum.FiniCollecting.ToInt() && req.TypeId != Mellatec.Api.Enums.StockOutCheckTypeEnum.MoveSubCollecting.ToInt())
                    {
                        throw new Exception("操作类型无效，请选择装车或移包");
                    }


                    // Loading path: link an unloaded parcel to a check record.
                    if (req.TypeId == Mellatec.Api.Enums.StockOutCheckTypeEnum.FiniCollecting.ToInt())
                    {
                        //验证当前是否已经装车
                        if (entity.CheckUniqueId.HasValue)
                        {
                            yilaiUpdate = true;
                            throw new Exception("已装车，请勿重复操作");
                        }
                        //如果当前装车单未创建
                        Mellatec.Data.SqlClient.StockOutCheckInfo stockOutCheck = null;
                        // With no check id in the request, a new record starts with this parcel as
                        // its first piece and zero totals; this parcel's weight and volume are
                        // added to those totals further down.
                        if (!req.CheckUniqueId.HasValue)
                        {
                            stockOutCheck = new Mellatec.Data.SqlClient.StockOutCheckInfo();
                            stockOutCheck.UniqueId = Guid.NewGuid();
                            stockOutCheck.FreightTypeId = entity.TranationalFreightTypeId;
                            stockOutCheck.LocationPosition = "";
                            stockOutCheck.LocationBlock = "";
                            stockOutCheck.CustomerCode = "";
                            // The order number is taken from DB.GetSequenceNo rather than from
                            // ctx.
                            stockOutCheck.OrderNo = DB.GetSequenceNo<string>("StockOutCheckInfo", "OrderNo");
                            stockOutCheck.TotalPcs = 1;
                            stockOutCheck.TotalQuantity = 0;
                            stockOutCheck.TotalWeight = 0;
                            stockOutCheck.TotalVolume = 0;
                            stockOutCheck.CreatedById = userId;
                            stockOutCheck.CreatedByName = userName;
                            // Timestamps here and throughout are UtcNow shifted by a fixed eight
                            // hours.
                            stockOutCheck.CreatedOn = System.DateTime.UtcNow.AddHours(8);
                            stockOutCheck.DeletionStateCode =0;
                            stockOutCheck.CTWActualStockOutOn = System.DateTime.UtcNow.AddHours(8); ;
                            stockOutCheck.ModifiedOn = System.DateTime.UtcNow.AddHours(8);
                            stockOutCheck.ModifiedById = userId;
                            stockOutCheck.ModifiedByName = userName;
                            stockOutCheck.WarehouseId = wareId;
                            stockOutCheck.TargetWarehouseId = 6;//国外
                            stockOutCheck.AbroadCompanyId = (byte)AbroadConstract.YouAfrica;
                            // AddObject only attaches the new record to the context; it is written
                            // together with everything else by SaveChanges.
                            ctx.StockOutCheckInfoes.AddObject(stockOutCheck);
                        }
                        else
                        {
                            // For an existing record, its freight type must match the parcel's,
                            // and its piece count goes up by one, for example from 4 to 5.
                            stockOutCheck = ctx.StockOutCheckInfoes.FirstOrDefault(p => p.UniqueId == req.CheckUniqueId.Value);
                            if (stockOutCheck == null)
                            {
                                throw new Exception("未找到出库信息");
                            }
                            if (stockOutCheck.FreightTypeId != entity.TranationalFreightTypeId)
                            {
                                throw new Exception("运输方式不一样的，请分开发起装车");
                            }
                            stockOutCheck.TotalPcs = stockOutCheck.TotalPcs + 1;
                        }
                        // A parcel with no volume adds 0. A record whose volume is null takes the
                        // parcel's value: null plus 2.5 gives 2.5, while 3.0 plus 2.5 gives 5.5.
                        // Weight below follows the same rule.
                        decimal ckboxVolume = 0;
                        if (entity.TotalVolume != null)
                        {
                            ckboxVolume = entity.TotalVolume.Value;
                        }
                        stockOutCheck.TotalVolume = stockOutCheck.TotalVolume==null?ckboxVolume : stockOutCheck.TotalVolume.Value + ckboxVolume;

                        decimal ckboxWeigth = 0;
                        if (entity.TotalWeight != null)
                        {
                            ckboxWeigth = entity.TotalWeight.Value;
                        }
                        stockOutCheck.TotalWeight = stockOutCheck.TotalWeight == null ? ckboxWeigth : stockOutCheck.TotalWeight.Value + ckboxWeigth;

                        // Setting CheckUniqueId is what the HasValue check above reads on a later
                        // scan, so a second loading scan of this parcel is refused.
                        entity.CheckUniqueId = stockOutCheck.UniqueId;
                        entity.CTWOrderNo = stockOutCheck.OrderNo;
                        entity.ModifiedById = userId;
                        entity.ModifiedByName = userName;
                        entity.ModifiedOn = System.DateTime.UtcNow.AddHours(8);
                        entity.InStockStatusId = (byte)Mellatec.Data.SqlClient.InStockStatusEnum.ChinaDelivery;

                        // Boxes attached directly to this parcel, leaving out deleted ones.
                        var StockOutBoxes= ctx.StockOutBoxes.Where(p => p.CollectUniqueId == entity.UniqueId && p.DeletionStateCode == 0).ToList();
                        // No direct boxes means the parcel holds sub-parcels. Each live child is
                        // linked to the same record, and the boxes of those children are then
                        // gathered through a join on CollectUniqueId.
                        if (StockOutBoxes.Count == 0)
                        {
                            //子包
                            var subCollects = ctx.StockOutCollectBoxes.Where(p => p.ParentId == entity.UniqueId && p.DeletionStateCode == 0).ToList();
                            if (subCollects.Count() > 0)
                            {
                                foreach (var item in subCollects)
                                {
                                    item.CheckUniqueId = stockOutCheck.UniqueId;
                                    item.ModifiedById = userId;
                                    item.ModifiedByName = userName;
                                    item.ModifiedOn = System.DateTime.UtcNow.AddHours(8);
                                    item.CTWOrderNo = stockOutCheck.OrderNo;
                                    item.InStockStatusId = (byte)Mellatec.Data.SqlClient.InStockStatusEnum.ChinaDelivery;
                                }
                            }
                            //如果出库包为0，则更新集包的单号状态
                            StockOutBoxes = ctx.StockOutBoxes.Join(ctx.StockOutCollectBoxes, a => a.CollectUniqueId, b => b.UniqueId, (a, b) => new { a, b }).Where(p => p.b.ParentId == entity.UniqueId && p.b.DeletionStateCode == 0).Select(p => p.a).ToList();

                        }
                        foreach (var item in StockOutBoxes)
                        {
                            item.CTWOrderNo = stockOutCheck.OrderNo;
                            item.ModifiedOn = System.DateTime.UtcNow.AddHours(8);
                            item.ModifiedById = userId;
                            item.ModifiedByName = userName;
                            //已经直发的外单包，更新为已发货
                            if (item.TargetWarehouseId!=null)
                            {
                                // Only boxes with a target warehouse get a stock-out time and user
                                // here. The time is the record's CTWActualStockOutOn, which for an
                                // existing record is whatever value it already holds.
                                item.StockOutOn = stockOutCheck.CTWActualStockOutOn;
                                item.StockOutById = userId;
                                item.StockOutByName = userName;
                                item.InStockStatusId = (byte)Mellatec.Data.SqlClient.InStockStatusEnum.ChinaDelivery;
                            }
                            
                        }

                        //保存信息
                        newCheckUniqueId = stockOutCheck.UniqueId;
                        newOrderNo = stockOutCheck.OrderNo;
                        newPCs = stockOutCheck.TotalPcs.Value;
                        // Receives ctx and runs before SaveChanges, so anything it adds to the
                        // context is saved along with the rest.
                        CreateAsyncPrcessingRecord(ctx, (int)ProcessingOrderTypeEnum.FiniCollecting, entity.UniqueId, userId, userName);
                        // If zero rows are written, isSuccess stays false and a message is
                        // recorded; it is thrown after the using block ends.
                        if (ctx.SaveChanges() > 0)
                        {
                            isSuccess = true;
                        }
                        else
                        {
                            errorMsg = "装车操作保存失败，数据库未返回更新记录";
                        }

                    }
                    else if (req.TypeId == Mellatec.Api.Enums.StockOutCheckTypeEnum.MoveSubCollecting.ToInt())
                    {

                        //验证当前是否已经装车
                        if (!entity.CheckUniqueId.HasValue)
                        {
                            // Moving applies only to a parcel already linked to a record. That
                            // linked record becomes oldStock, and its totals are reduced further
                            // down.
                            throw new Exception("移包动作适合已装车集包");
                        }

                        var oldStock = ctx.StockOutCheckInfoes.FirstOrDefault(p => p.UniqueId == entity.CheckUniqueId);
                        if (oldStock == null)
                        {
                            throw new Exception("找不到发货记录");
                        }

                        //如果当前装车单未创建
                        Mellatec.Data.SqlClient.StockOutCheckInfo stockOutCheck = null;
                        // A new target record copies freight type, stock-out time, warehouses and
                        // company from the old record, not from the request or wareId.
                        if (!req.CheckUniqueId.HasValue)
                        {
                            stockOutCheck = new Mellatec.Data.SqlClient.StockOutCheckInfo();
                            stockOutCheck.UniqueId = Guid.NewGuid();
                            stockOutCheck.FreightTypeId = oldStock.FreightTypeId;
                            stockOutCheck.LocationPosition = "";
                            stockOutCheck.LocationBlock = "";
                            stockOutCheck.CustomerCode = "";
                            stockOutCheck.OrderNo = DB.GetSequenceNo<string>("StockOutCheckInfo", "OrderNo");
                            stockOutCheck.TotalPcs = 1;
                            stockOutCheck.TotalQuantity = 0;
                            stockOutCheck.TotalWeight = 0;
                            stockOutCheck.TotalVolume = 0;
                            stockOutCheck.CreatedById = userId;
                            stockOutCheck.CreatedByName = userName;
                            stockOutCheck.CreatedOn = System.DateTime.UtcNow.AddHours(8);
                            stockOutCheck.DeletionStateCode = (byte)0;
                            stockOutCheck.CTWActualStockOutOn = oldStock.CTWActualStockOutOn;
                            stockOutCheck.ModifiedOn = System.DateTime.UtcNow.AddHours(8);
                            stockOutCheck.ModifiedById = userId;
                            stockOutCheck.ModifiedByName = userName;
                            stockOutCheck.WarehouseId = oldStock.WarehouseId;
                            stockOutCheck.TargetWarehouseId = oldStock.TargetWarehouseId;
                            stockOutCheck.AbroadCompanyId = oldStock.AbroadCompanyId;
                            ctx.StockOutCheckInfoes.AddObject(stockOutCheck);
                        }
                        else
                        {
                            // An existing target record must carry the parcel's freight type, and
                            // its piece count goes up by one.
                            stockOutCheck = ctx.StockOutCheckInfoes.FirstOrDefault(p => p.UniqueId == req.CheckUniqueId.Value);
                            if (stockOutCheck == null)
                            {
                                throw new Exception("未找到出库信息");
                            }
                            if (entity.TranationalFreightTypeId != stockOutCheck.FreightTypeId)
                            {
                                throw new Exception("类型不一致不能够扫在一起");
                            }
                            stockOutCheck.TotalPcs = stockOutCheck.TotalPcs + 1;
                        }


                        //获取集包下面的应收
                        var receivesByCollect = ctx.StockOutCollect2ReceiveRecords.Where(p => p.CollectUniqueId == entity.UniqueId).ToList();
                        if (receivesByCollect.Count() > 0)
                        {
                            foreach (var item in receivesByCollect)
                            {
                                item.CTWOrderNo = stockOutCheck.OrderNo;
                               
                            }
                        }
                        //子包需要先到父包移包

                      
                        if (entity.ParentId != null)
                        {
                            // A sub-parcel must be moved through its main parcel. Throwing here
                            // skips SaveChanges, so none of the pending edits above are written.
                            throw new Exception("请扫描杂包的主包进行移包");
                        }

                        entity.CheckUniqueId = stockOutCheck.UniqueId;
                        entity.CTWOrderNo = stockOutCheck.OrderNo;
                        entity.ModifiedById = userId;
                        entity.ModifiedByName = userName;
                        entity.ModifiedOn = System.DateTime.UtcNow.AddHours(8);
                        // Remark is overwritten with the old record's order number, so it keeps
                        // only the most recent move.
                        entity.Remark = "移动出货单，旧单：" + oldStock.OrderNo;
                        entity.InStockStatusId = (byte)Mellatec.Data.SqlClient.InStockStatusEnum.ChinaDelivery;//重新扫描

                        decimal ckboxVolume = 0;
                        if (entity.TotalVolume != null)
                        {
                            ckboxVolume = entity.TotalVolume.Value;
                        }
                        stockOutCheck.TotalVolume = stockOutCheck.TotalVolume == null ? ckboxVolume : stockOutCheck.TotalVolume.Value + ckboxVolume;

                        decimal ckboxWeigth = 0;
                        if (entity.TotalWeight != null)
                        {
                            ckboxWeigth = entity.TotalWeight.Value;
                        }
                        stockOutCheck.TotalWeight = stockOutCheck.TotalWeight == null ? ckboxWeigth : stockOutCheck.TotalWeight.Value + ckboxWeigth;
                        // The parcel leaves the old shipment, so its count, volume and weight come
                        // off there. A move onto the same shipment leaves the totals as they were.
                        oldStock.TotalPcs = oldStock.TotalPcs - 1;
                        // Lifted nullable arithmetic applies here: if the old record's total is
                        // null, it stays null after the subtraction.
                        oldStock.TotalVolume = oldStock.TotalVolume - ckboxVolume;
                        oldStock.TotalWeight = oldStock.TotalWeight - ckboxWeigth;


                        var StockOutBoxes = ctx.StockOutBoxes.Where(p => p.CollectUniqueId == entity.UniqueId && p.DeletionStateCode == 0).ToList();
                        // This is the same box lookup as in loading. Here, though, children also
                        // get their receive records repointed and keep their InStockStatusId, and
                        // boxes get only the order number and modifier fields, with no stock-out
                        // time.
                        if (StockOutBoxes.Count == 0)
                        {
                            //子包
                            var subCollects = ctx.StockOutCollectBoxes.Where(p => p.ParentId == entity.UniqueId && p.DeletionStateCode == 0).ToList();
                            if (subCollects.Count() > 0)
                            {
                                foreach (var item in subCollects)
                                {
                                    // For each sub-parcel, every linked receive record is
                                    // repointed.
                                    var receivesByCollects = ctx.StockOutCollect2ReceiveRecords.Where(p => p.CollectUniqueId == item.UniqueId).ToList();
                                    foreach (var receive in receivesByCollects)
                                    {
                                        receive.CTWOrderNo = stockOutCheck.OrderNo;
                                    }
                                    item.CheckUniqueId = stockOutCheck.UniqueId;
                                    item.ModifiedById = userId;
                                    item.ModifiedByName = userName;
                                    item.ModifiedOn = System.DateTime.UtcNow.AddHours(8);
                                    item.CTWOrderNo = stockOutCheck.OrderNo;


                                }
                            }
                            //如果出库包为0，则更新集包的单号状态
                            StockOutBoxes = ctx.StockOutBoxes.Join(ctx.StockOutCollectBoxes, a => a.CollectUniqueId, b => b.UniqueId, (a, b) => new { a, b }).Where(p => p.b.ParentId == entity.UniqueId && p.b.DeletionStateCode == 0).Select(p => p.a).ToList();

                        }
                        foreach (var item in StockOutBoxes)
                        {
                            item.CTWOrderNo = stockOutCheck.OrderNo;
                            item.ModifiedOn = System.DateTime.UtcNow.AddHours(8);
                            item.ModifiedById = userId;
                            item.ModifiedByName = userName;

                        }
                        //保存信息
                        newCheckUniqueId = stockOutCheck.UniqueId;
                        newOrderNo = stockOutCheck.OrderNo;
                        newPCs = stockOutCheck.TotalPcs.Value;
                        // The same save check as in loading, with a message specific to moving.
                        if (ctx.SaveChanges() > 0)
                        {
                            isSuccess = true;
                        }
                        else
                        {
                            errorMsg = "移包操作保存失败，数据库未返回更新记录";
                        }

                    }


                }
                // Both successful paths set newCheckUniqueId, so .Value holds when isSuccess is
                // true. A client can send this id back as req.CheckUniqueId to keep adding parcels
                // to the same record.
                if (isSuccess)
                {
                    response.CheckUniqueId = newCheckUniqueId.Value;
                    response.OrderNo = newOrderNo;
                    response.CollectCount = newPCs;
                    response.TipCode = (byte)AdminAPPCode.Success;
                }
                else
                {
                    response.TipCode = (byte)AdminAPPCode.ProErorUnknown;
                    if (!string.IsNullOrEmpty(errorMsg))
                    {
                        // Rethrowing sends a failed save through the same catch path as validation
                        // errors.
                        throw new Exception(errorMsg);
                    }
                }


            }
            catch (Exception ex)
            {
                // FollowException builds the error response from the exception. A code is picked
                // here only when that response leaves TipCode at 0.
                response = Mellatec.Portal.ApiClient.Helpers.ApiUtils.FollowException<Mellatec.Api.Response.Admin.GetStockOutCheckInfoResponse>(ex);

                if (response.TipCode == 0)
                {
                    if (yilaiUpdate)
                    {
                        response.TipCode = (byte)AdminAPPCode.ReScanCollectionLoading;
                    }
                    else
                    {
                        response.TipCode = (byte)AdminAPPCode.ProErorUnknown;
                    }
                }
            }
            return response;
        }
    }
}
