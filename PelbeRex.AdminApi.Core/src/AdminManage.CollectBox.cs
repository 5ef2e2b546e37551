/*
 * Handles scans of boxes and collect bills against ErpEntities. Each public method opens its own
 * context in a using block and looks up bills or boxes by serial number among rows with
 * DeletionStateCode 0. It throws MellatecException when a rule fails, changes the tracked entities
 * and calls SaveChanges at most once. The catch blocks turn any exception into the method's
 * response type through ApiUtils.FollowException. ScanBoxSerial and ScanCollectSerial both finish
 * with CollectDetail on the still-open context.
 */
using System;
using System.Linq;
using Mellatec;
using Mellatec.Api.Response.Admin;
using Mellatec.Data.SqlClient;
using Mellatec.Portal.ApiClient.Helpers;

namespace PelbeRex.AdminApi.Core
{
    public partial class AdminManage
    {
        /// <summary>
        /// Packs a box into a collect bill that is not loaded yet and gives the bill's detail.
        /// </summary>
        public ScanCollectSerialNoResponse ScanBoxSerial(string boxSerialNo, string collectSerialNo, long userId, string userName, string language)
        {
            try
            {
                using (var ctx = new ErpEntities())
                {
                    var collect = ctx.StockOutCollectBoxes.FirstOrDefault(p => p.CollectSerialNo == collectSerialNo && p.DeletionStateCode == 0);
                    if (collect == null)
                        throw new MellatecException("未找到集包信息");
                    // The checks run in this order, so a missing or already loaded bill is
                    // reported before the box is looked up.
                    if (collect.CheckUniqueId.HasValue)
                        throw new MellatecException("集包已装车，不能再装箱");
                    var box = ctx.StockOutBoxes.FirstOrDefault(p => p.BoxSerialNo == boxSerialNo && p.DeletionStateCode == 0);
                    if (box == null)
                        throw new MellatecException("未找到箱子");
                    if (box.CollectUniqueId.HasValue)
                        throw new MellatecException("箱子已装入集包");
                    // A box joins only a bill with the same target warehouse; if any check throws,
                    // nothing is written, because SaveChanges has not run yet.
                    if (box.TargetWarehouseId != collect.TargetWarehouseId)
                        throw new MellatecException("箱子与集包的目的仓不一致");
                    box.CollectUniqueId = collect.UniqueId;
                    box.ModifiedById = userId;
                    box.ModifiedByName = userName;
                    box.ModifiedOn = DateTime.Now;
                    // TotalPcs rises by one per box, and TotalWeight adds the box weight with null
                    // read as 0: a bill at 3 pcs with a null weight that takes a box of 2.5
                    // becomes 4 pcs and 2.5.
                    collect.TotalPcs = collect.TotalPcs + 1;
                    collect.TotalWeight = (collect.TotalWeight ?? 0) + (box.BoxWeight ?? 0);
                    collect.ModifiedById = userId;
                    collect.ModifiedByName = userName;
                    collect.ModifiedOn = DateTime.Now;
                    // One SaveChanges writes the box link and the bill totals together.
                    ctx.SaveChanges();
                    // CollectDetail queries after the save, so its box list already includes the
                    // box just added.
                    return CollectDetail(ctx, collect);
                }
            }
            catch (Exception ex)
            {
                // Rule and database failures alike return as a response built by FollowException
                // rather than being thrown to the caller.
                return ApiUtils.FollowException<ScanCollectSerialNoResponse>(ex);
            }
        }

        /// <summary>
        /// The detail of a collect bill scanned by its number or a label of it; with isConfirm the
        /// bill and its boxes are received into the warehouse.
        /// </summary>
        public ScanCollectSerialNoResponse ScanCollectSerial(string collectSerialNo, int wareHouseId, bool isConfirm, string language)
        {
            try
            {
                using (var ctx = new ErpEntities())
                {
                    // The bill lookup uses the value GetCollectionNO returns for the scanned text,
                    // not the text itself.
                    var reqNumber = GetCollectionNO(ctx, collectSerialNo);
                    var collect = ctx.StockOutCollectBoxes.FirstOrDefault(p => p.CollectSerialNo == reqNumber && p.DeletionStateCode == 0);
                    if (collect == null)
                        throw new MellatecException("未找到集包信息");
                    // Without isConfirm nothing is written, and the call only reports the bill's
                    // detail.
                    if (isConfirm)
                    {
                        collect.WarehouseId = wareHouseId;
                        collect.InStockStatusId = (byte)MagicNumbers.BoxInStockStatus.WarehouseIn;
                        // The query takes every box whose CollectUniqueId matches, whatever its
                        // DeletionStateCode, and loads them all before the loop; confirming twice
                        // just writes the same values again, and the modifier fields are left as
                        // they were.
                        foreach (var box in ctx.StockOutBoxes.Where(p => p.CollectUniqueId == collect.UniqueId).ToList())
                        {
                            box.WarehouseId = wareHouseId;
                            box.InStockStatusId = (byte)MagicNumbers.BoxInStockStatus.WarehouseIn;
                        }
                        ctx.SaveChanges();
                    }
                    return CollectDetail(ctx, collect);
                }
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<ScanCollectSerialNoResponse>(ex);
            }
        }

        /// <summary>
        /// Signs a box into a storage area of a warehouse.
        /// </summary>
        public AdminSingleBoxSignResponse SignForBox(string boxSerialNo, int warehouseId, long storageId, long userId, string userName, string language)
        {
            try
            {
                using (var ctx = new ErpEntities())
                {
                    // The storage must belong to the given warehouse: a StorageId that exists only
                    // under another warehouse is refused as if it were missing.
                    if (!ctx.Storages.Any(p => p.StorageId == storageId && p.WarehouseId == warehouseId))
                        throw new MellatecException("未找到库区");
                    var box = ctx.StockOutBoxes.FirstOrDefault(p => p.BoxSerialNo == boxSerialNo && p.DeletionStateCode == 0);
                    if (box == null)
                        throw new MellatecException("未找到箱子");
                    // Only the box's existence is checked; it is moved whatever its current
                    // warehouse, storage or collect bill.
                    box.WarehouseId = warehouseId;
                    box.StorageId = storageId;
                    box.InStockStatusId = (byte)MagicNumbers.BoxInStockStatus.WarehouseIn;
                    box.ModifiedById = userId;
                    box.ModifiedByName = userName;
                    box.ModifiedOn = DateTime.Now;
                    ctx.SaveChanges();
                }
                // The empty response is built after the using block, so the context is already
                // disposed when it is returned.
                return new AdminSingleBoxSignResponse();
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<AdminSingleBoxSignResponse>(ex);
            }
        }

        /// <summary>
        /// The totals come from the tracked bill, while the box serials come from a fresh query
        /// ordered by BoxSerialNo, so the context passed in must still be open.
        /// </summary>
        private static ScanCollectSerialNoResponse CollectDetail(ErpEntities ctx, StockOutCollectBox collect)
        {
            return new ScanCollectSerialNoResponse
            {
                CollectSerialNo = collect.CollectSerialNo,
                WarehouseId = collect.WarehouseId,
                InStockStatusId = collect.InStockStatusId,
                TotalPcs = collect.TotalPcs,
                TotalWeight = collect.TotalWeight,
                BoxList = ctx.StockOutBoxes.Where(p => p.CollectUniqueId == collect.UniqueId).OrderBy(p => p.BoxSerialNo).Select(p => p.BoxSerialNo).ToList()
            };
        }
    }
}
