/*
 * Resolves a scanned serial number to the serial of the collect box it belongs to, using the given
 * database context. Serials starting with L or W are matched to a print box detail, then to its
 * stock-out box, then to that box's collect box. Z serials are looked up directly as stock-out
 * boxes. Any other prefix is returned unchanged.
 */
using System;
using System.Linq;
using Mellatec.Data.SqlClient;

namespace PelbeRex.AdminApi.Core
{
    public partial class AdminManage
    {
        /// <summary>
        /// 获取物流标签对应的集包号
        /// </summary>
        public string GetCollectionNO(ErpEntities db, string serialNo)
        {
            // Stays empty if a Z box is not found or no collect box matches on the L/W path, so
            // callers can get an empty string rather than an exception.
            var result = string.Empty;
            StockInOrderPrintBoxDetail checkWLCollect = null;
            if (serialNo.StartsWith("L"))
            {
                //校验是否为物流单
                checkWLCollect = db.StockInOrderPrintBoxDetails.FirstOrDefault(p => p.PrintCollectNo==serialNo);
            }
            else if (serialNo.StartsWith("W"))
            {
                //校验是否为物流单
                checkWLCollect = db.StockInOrderPrintBoxDetails.FirstOrDefault(p => p.PringBoxNo == serialNo);
            }
            else if(serialNo.StartsWith("Z"))
            {
                //这个状态包是完结的

                var tempBox = db.StockOutBoxes.FirstOrDefault(p => p.BoxSerialNo == serialNo && p.TargetWarehouseId.HasValue);
                if (tempBox != null)
                {
                    // For this customer code, a box whose stock-in order has no stock-out order id
                    // is refused. A box with no stock-in order passes.
                    if (tempBox.CustomerCode == "KHPDD")
                    {
                        //校验是否有入库单,没有入库单,是平台单,跳过
                        var inOrder = db.StockInOrders.FirstOrDefault(p => p.BoxId == tempBox.BoxId);
                        if (inOrder != null)
                        {
                            if (!inOrder.StockOutOrderId.HasValue)
                            {
                                throw new Exception("PDD 的货未出出库指令，不予装车");
                            }
                        }
                    }

                    // Falls back to the scanned serial when no collect box matches the box's
                    // CollectUniqueId.
                    result = db.StockOutCollectBoxes.FirstOrDefault(p => p.UniqueId == tempBox.CollectUniqueId)?.CollectSerialNo ?? serialNo;
                }
                return result;
            }
            else
            {
                return serialNo;
            }
            // Only L and W serials reach this point, because the other branches return.
            if (checkWLCollect == null)
            {
                throw new Exception("当前物流件异常");
            }
            //查询当前箱子
            var box = db.StockOutBoxes.FirstOrDefault(p => p.BoxSerialNo == checkWLCollect.BoxSerialNo && p.TargetWarehouseId.HasValue && p.CollectUniqueId.HasValue);
            // The box must have both a target warehouse and a collect id.
            if (box == null)
            {
                throw new Exception("当前物流件异常");
            }
            StockOutCollectBox collectBox = db.StockOutCollectBoxes.FirstOrDefault(p => p.UniqueId == box.CollectUniqueId.Value);
            if (collectBox != null)
            {
                result = collectBox.CollectSerialNo;
            }
            // Empty when the collect box record is missing.
            return result;
        }
    }
}
