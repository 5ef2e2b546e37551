/*
 * Turns a batch of box IDs into new outbound notices and stock changes for one warehouse, inside
 * the partial AdminManage class. An exchange rate is looked up once for the target warehouse and
 * stamped on each notice created in the call. Boxes take one of two paths: some build their lines
 * from stock-in data via purchase items and stocking order items, and the rest copy the lines of
 * outbound notices already recorded for the box. Both paths merge each line into the warehouse's
 * ProductStock row by product and SKU, using weighted averages for price and freight, or create a
 * new row. Nothing is written until a single SaveChanges after the last box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mellatec.Data.SqlClient;
using Mellatec.Api.Enums;
using Mellatec.Utilities;
using PelbeRex.Wms.Core;
using Mellatec.Portal.ApiClient;
using Newtonsoft.Json;
using Mellatec.Data;
using Mellatec.Data.Apps.SqlClient;
using Pelberex.Shop.Data.SqlClient;
using System.Net.Mail;
using Loda.Framework.Rabbit;

namespace PelbeRex.AdminApi.Core
{
    public partial class AdminManage
    {

        /// <summary>
        /// 更新订单仓库库存（库存明细）
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="wareId"></param>
        private void UpdateApplyOrderStockByNew(ErpEntities db, List<long> ids, int wareId, long userId, string userName, string language)
        {
            // Adds each box's quantities to warehouse stock and writes an outbound notice with one
            // record line per item. Every failure is logged here and rethrown to the caller.
            try
            {
                // An empty list skips everything, including the website and rate lookups and the
                // final SaveChanges.
                if (ids.Count() > 0)
                {
                    string rmbRateCurr = string.Empty;
                    decimal? rmbRate = null;
                    // Takes the first non-deleted front website whose native warehouse is the
                    // target warehouse; it is fetched once per call, not once per box.
                    var website = db.FrontWebsites.FirstOrDefault(p => p.NativeWarehouseId == wareId && p.DeletionStateCode == 0);
                    if (website != null)
                    {
                        rmbRateCurr = website.DefaultCurrencyCode;
                        var basic = Mellatec.Kernel.GetService<Mellatec.Basic.Contracts.IBasicService>();
                        // Yearly forward rate from RMB into the website's default currency, with
                        // "CN" as the last argument; with no matching website the rate stays null
                        // and every notice in the call leaves Rate unset.
                        rmbRate = basic.GetExchangeRate(ExchangeRateLevels.Yearly, ExchangeDirections.Forward, "RMB", rmbRateCurr, "CN").Rate;
                    }
                    // Boxes are handled in list order, and each one gets its own new notice; a
                    // repeated id gets a second notice and adds its quantities to stock a second
                    // time.
                    foreach (var id in ids)
                    {
                        //step:1 新增出库单
                        var box = db.StockOutBoxes.FirstOrDefault(p => p.BoxId == id);
                        // Only boxes in warehouse 21 whose freight type is Amount build their
                        // lines from stock-in data; every other box must already have an outbound
                        // notice to copy from.
                        if (box.WarehouseId == 21 && box.CalculateFreightTypeId == (int)EnumBoxFreightType.Amount)
                        {
                            StockOutNotice nt = new StockOutNotice();
                            nt.NoticeID = Guid.NewGuid();
                            //step:1.2 获取出库单号
                            nt.SerialNo = DB.GetSequenceNo<string>("StockOutNotice", "SerialNo", DB.DataBase.LTP);
                            nt.OrderNo = box.OrderNo;
                            // The box's customer code is what goes into the notice's CustomerName.
                            nt.CustomerName = box.CustomerCode;
                            nt.CreatedOn = DateTime.Now;
                            nt.CreatedById = userId;
                            nt.CreatedByName = userName;
                            nt.ModifiedOn = DateTime.Now;
                            nt.ModifiedById = userId;
                            nt.ModifiedByName = userName;
                            nt.DeletionStateCode = (byte)EnumSoftStatus.SoftEnabled;
                            nt.UniqueId = Guid.NewGuid();
                            nt.WarehouseId = wareId;
                            nt.NoticeTypeId = (byte)EnumStockOutModel.StockOutModel;
                            nt.BoxId = id;
                            nt.StatuId = (byte)EnumStockOutProductStatus.STockOutProductWating;
                            // StockOutOn reuses CreatedOn, so both hold exactly the same
                            // timestamp.
                            nt.StockOutOn = nt.CreatedOn;
                            if (rmbRate != null)
                                nt.Rate = rmbRate.Value;
                            db.StockOutNotices.AddObject(nt);

                            // Collects the detail lines of every stock-in order recorded against
                            // this box; with none, the notice is still added, but without any
                            // record lines or stock changes.
                            var includeList = (from a in db.StockInOrderDetails
                                               join b in db.StockInOrders on a.StockInOrderId equals b.StockInOrderId
                                               where b.BoxId == id
                                               select a).ToList();
                            if (includeList.Count() > 0)
                            {
                                foreach (StockInOrderDetail include in includeList)
                                {
                                    // Each detail must lead to a purchase item, then to a stocking
                                    // order item; a detail where either link is missing is skipped
                                    // and adds neither a record nor stock.
                                    var purItem = db.PurchaseItems.FirstOrDefault(p => p.PurchaseItemId == include.PurchaseItemId);
                                    if (purItem != null)
                                    {
                                        if (purItem.StockOrderItemID != null)
                                        {
                                            var appItem = db.ApplyForStockingOrderItems.FirstOrDefault(p => p.ItemID == purItem.StockOrderItemID);
                                            if (appItem != null)
                                            {
                                                //更新库存明细
                                                OutOfStorageRecord outStock = new OutOfStorageRecord();
                                                outStock.ID = Guid.NewGuid();
                                                outStock.NoticeID = nt.NoticeID;
                                                outStock.ProductUniqueId = appItem.ProductUniqueId;
                                                outStock.SkuID = appItem.SkuID;
                                                // The quantity comes from the stock-in detail, not
                                                // from the purchased quantity.
                                                outStock.Quantity = include.Quantity;
                                                outStock.StockTypeID = (byte)EnumStock.Stockout;//出库库存
                                                outStock.StockStatusID = (byte)EnumStockStatus.Out;//出库
                                                outStock.CreatedOn = DateTime.Now;
                                                outStock.CreateById = userId;
                                                outStock.CreateByName = userName;
                                                outStock.ModifiedOn = DateTime.Now;
                                                outStock.ModifiedById = userId;
                                                outStock.ModifiedByName = userName;
                                                outStock.DeletionStateCode = (byte)EnumSoftStatus.SoftEnabled;
                                                outStock.StockingOrderItemId = appItem.ItemID;
                                                // The unit price is the purchase price of the linked
                                                // purchase item.
                                                outStock.Price = purItem.PurchasePrice;
                                                var purOrder = purItem.PurchaseOrder;
                                                decimal spreadFreightCost = 0;//按照最大补摊,计算邮费
                                                // Freight is spread evenly over every unit bought on
                                                // the whole purchase order, not only over this box:
                                                // freight 30 on an order with items of 4 and 6 units
                                                // gives 30 / 10 = 3 per unit. A freight amount of
                                                // zero or below leaves the cost at 0.
                                                if (purOrder.Cn2CnFreightAmount > 0)
                                                {
                                                    //计算采购具体商品的
                                                    //step:1.1 计算采购单商品总数
                                                    var purItemList = db.PurchaseItems.Where(p => p.PurchaseOrderId == purItem.PurchaseOrderId).ToList();
                                                    // Sums PurchaseQuantity across all items of the
                                                    // purchase order, including this one.
                                                    int quantity = purItemList.Sum(p => p.PurchaseQuantity);//采购单采购数量
                                                                                                            //step:1.2计算平摊后每件物品运费
                                                    spreadFreightCost = purOrder.Cn2CnFreightAmount / quantity;
                                                }
                                                // The per-unit freight is stored on the record and
                                                // later feeds the stock's average freight.
                                                outStock.FreightCost = spreadFreightCost;
                                                outStock.IsNormal = true;
                                                db.OutOfStorageRecords.AddObject(outStock);
                                                //更新库存
                                                var stock = db.ProductStocks.FirstOrDefault(p => p.WarehouseId == wareId && p.ProductUniqueId == appItem.ProductUniqueId && (appItem.SkuID != null ? p.SkuID == appItem.SkuID.Value : p.SkuID == null))
                                                    ?? db.Set<ProductStock>().Local.FirstOrDefault(p => p.WarehouseId == wareId && p.ProductUniqueId == appItem.ProductUniqueId && p.SkuID == appItem.SkuID);
                                                // The lookup above checks the database first and
                                                // then entities added to the context but not yet
                                                // saved, so two lines for the same product and SKU
                                                // in one call merge into one new row instead of
                                                // creating two. The database query branches on SkuID
                                                // so that a missing SKU matches rows whose SkuID is
                                                // null, while the in-memory check compares the
                                                // nullable values directly.
                                                if (stock != null)
                                                {
                                                    //更新采购价格及运费
                                                    if (stock.Price != null)
                                                    {
                                                        // Weighted average of the old and incoming prices: 4
                                                        // units at 10 plus 2 units at 16 gives (40 + 32) / 6
                                                        // = 12. It weighs the old price by the old
                                                        // StockQuantity, which is why the quantity is raised
                                                        // only afterwards.
                                                        stock.Price = (stock.Price * stock.StockQuantity + outStock.Price * include.Quantity) / (include.Quantity + stock.StockQuantity);
                                                    }
                                                    else
                                                    {
                                                        // Without a stored price, the incoming purchase
                                                        // price replaces it outright, whatever the quantity
                                                        // already held.
                                                        stock.Price = purItem.PurchasePrice;
                                                    }
                                                    if (stock.FreightCost != null)
                                                    {
                                                        // Freight is averaged the same way, weighted by the
                                                        // old quantity and the incoming quantity.
                                                        stock.FreightCost = (stock.FreightCost * stock.StockQuantity + outStock.FreightCost * include.Quantity) / (include.Quantity + stock.StockQuantity);
                                                    }
                                                    else
                                                    {
                                                        stock.FreightCost = outStock.FreightCost;
                                                    }
                                                    // Raised only after both averages, since they need
                                                    // the quantity from before this line was added.
                                                    stock.StockQuantity = include.Quantity + stock.StockQuantity;
                                                }
                                                else
                                                {
                                                    // A missing stock row is created with the incoming
                                                    // quantity, price and freight, in the starter
                                                    // storage and with no location.
                                                    ProductStock newStock = new ProductStock()
                                                    {
                                                        ID = Guid.NewGuid(),
                                                        WarehouseId = wareId,
                                                        ProductUniqueId = appItem.ProductUniqueId,
                                                        SkuID = appItem.SkuID,
                                                        StockQuantity = include.Quantity,
                                                        StorageId = EnumStockStruct.starter,
                                                        CreatedOn = DateTime.Now,
                                                        CreateById = userId,
                                                        CreateByName = userName,
                                                        ModifiedOn = DateTime.Now,
                                                        ModifiedById = userId,
                                                        ModifiedByName = userName,
                                                        Price = outStock.Price,
                                                        FreightCost = outStock.FreightCost,
                                                        DeletionStateCode = 0,
                                                        LocationId = null
                                                    };
                                                    db.ProductStocks.AddObject(newStock);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Any other box must already have outbound notices; with none, the
                            // exception goes to the catch below, and SaveChanges is never reached
                            // for any box in the call.
                            var notices = db.StockOutNotices.Where(p => p.BoxId == id).ToList();
                            if (notices.Count() <= 0)
                                throw new Mellatec.MellatecException(300, 255, 180, language);
                            // Only the first notice returned supplies the order number and
                            // customer name for the new notice.
                            var notice = notices.FirstOrDefault();
                            StockOutNotice nt = new StockOutNotice();
                            nt.NoticeID = Guid.NewGuid();
                            //step:1.2 获取出库单号
                            nt.SerialNo = DB.GetSequenceNo<string>("StockOutNotice", "SerialNo", DB.DataBase.LTP);
                            nt.OrderNo = notice.OrderNo;
                            nt.CustomerName = notice.CustomerName;
                            nt.CreatedOn = DateTime.Now;
                            nt.CreatedById = userId;
                            nt.CreatedByName = userName;
                            nt.ModifiedOn = DateTime.Now;
                            nt.ModifiedById = userId;
                            nt.ModifiedByName = userName;
                            nt.DeletionStateCode = (byte)EnumSoftStatus.SoftEnabled;
                            nt.UniqueId = Guid.NewGuid();
                            nt.WarehouseId = wareId;
                            nt.NoticeTypeId = (byte)EnumStockOutModel.StockOutModel;
                            nt.BoxId = id;
                            nt.StatuId = (byte)EnumStockOutProductStatus.STockOutProductWating;
                            nt.StockOutOn = nt.CreatedOn;
                            if (rmbRate != null)
                                nt.Rate = rmbRate.Value;
                            db.StockOutNotices.AddObject(nt);

                            // Collects records from every earlier notice for this box. The notice
                            // just added is not saved yet, so this database query does not return
                            // it or its lines.
                            var recordList = (from a in db.OutOfStorageRecords
                                              join b in db.StockOutNotices on a.NoticeID equals b.NoticeID
                                              where b.BoxId == id
                                              select a).ToList();
                            if (recordList.Count() > 0)
                            {
                                // Each earlier record is copied one-to-one onto the new notice,
                                // with no recalculation from purchase data.
                                foreach (OutOfStorageRecord record in recordList)
                                {
                                    //更新库存明细
                                    OutOfStorageRecord outStock = new OutOfStorageRecord();
                                    outStock.ID = Guid.NewGuid();
                                    outStock.NoticeID = nt.NoticeID;
                                    outStock.ProductUniqueId = record.ProductUniqueId;
                                    outStock.SkuID = record.SkuID;
                                    // Quantity, price and freight are carried over unchanged from
                                    // the earlier record.
                                    outStock.Quantity = record.Quantity;
                                    outStock.StockTypeID = (byte)EnumStock.Stockout;//出库库存
                                    outStock.StockStatusID = (byte)EnumStockStatus.Out;//出库
                                    outStock.CreatedOn = DateTime.Now;
                                    outStock.CreateById = userId;
                                    outStock.CreateByName = userName;
                                    outStock.ModifiedOn = DateTime.Now;
                                    outStock.ModifiedById = userId;
                                    outStock.ModifiedByName = userName;
                                    outStock.DeletionStateCode = (byte)EnumSoftStatus.SoftEnabled;
                                    // The item reference is carried over from the copied record.
                                    outStock.StockingOrderItemId = record.StockingOrderItemId;
                                    outStock.Price = record.Price;
                                    outStock.FreightCost = record.FreightCost;
                                    // Copied lines are marked normal, just like lines built from
                                    // stock-in data.
                                    outStock.IsNormal = true;
                                    db.OutOfStorageRecords.AddObject(outStock);
                                    //更新库存
                                    var stock = db.ProductStocks.FirstOrDefault(p => p.WarehouseId == wareId && p.ProductUniqueId == record.ProductUniqueId && (record.SkuID != null ? p.SkuID == record.SkuID.Value : p.SkuID == null))
                                        ?? db.Set<ProductStock>().Local.FirstOrDefault(p => p.WarehouseId == wareId && p.ProductUniqueId == record.ProductUniqueId && p.SkuID == record.SkuID);
                                    // The stock row is found and merged the same way as on the
                                    // stock-in path, by warehouse, product and SKU, including rows
                                    // added earlier in this call.
                                    if (stock != null)
                                    {
                                        //更新采购价格及运费
                                        if (stock.Price != null)
                                        {
                                            // Weighted by the stock's old quantity and the copied
                                            // record's quantity; for example, 10 units at 5 plus 5
                                            // units at 8 gives (50 + 40) / 15 = 6.
                                            stock.Price = (stock.Price * stock.StockQuantity + record.Price * record.Quantity) / (record.Quantity + stock.StockQuantity);
                                        }
                                        else
                                        {
                                            stock.Price = record.Price;
                                        }
                                        if (stock.FreightCost != null)
                                        {
                                            stock.FreightCost = (stock.FreightCost * stock.StockQuantity + record.FreightCost * record.Quantity) / (record.Quantity + stock.StockQuantity);
                                        }
                                        else
                                        {
                                            // Without a stored freight cost, the record's freight
                                            // is taken as is.
                                            stock.FreightCost = record.FreightCost;
                                        }
                                        // Updated after both averages for the same reason as on
                                        // the stock-in path.
                                        stock.StockQuantity = record.Quantity + stock.StockQuantity;
                                    }
                                    else
                                    {
                                        // A new row gets the copied record's quantity, price and
                                        // freight, in the starter storage and with no location.
                                        ProductStock newStock = new ProductStock()
                                        {
                                            ID = Guid.NewGuid(),
                                            WarehouseId = wareId,
                                            ProductUniqueId = record.ProductUniqueId,
                                            SkuID = record.SkuID,
                                            StockQuantity = record.Quantity,
                                            StorageId = EnumStockStruct.starter,
                                            CreatedOn = DateTime.Now,
                                            CreateById = userId,
                                            CreateByName = userName,
                                            ModifiedOn = DateTime.Now,
                                            ModifiedById = userId,
                                            ModifiedByName = userName,
                                            Price = record.Price,
                                            FreightCost = record.FreightCost,
                                            DeletionStateCode = 0,
                                            LocationId = null
                                        };
                                        db.ProductStocks.AddObject(newStock);
                                    }
                                }
                            }
                        }
                    }
                    // One save covers every notice, record and stock change made for all the
                    // boxes, so an exception on any box comes before this method saves anything.
                    db.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                // The message is logged and the exception passed on, so the caller sees a failed
                // batch.
                Mellatec.Trace.ServerSide.Instance.Info(string.Format("更新库存明细失败,失败原因：{0}", ex.Message));
                // A bare throw passes on the original exception with its stack trace; the log
                // entry holds only the message.
                throw;
            }
        }

    }

}
