/*
 * Reads the order items shipped in one box from stock-out records, and writes a status back to
 * order items and their orders. GetOrderItemList gives pairs of order item id and summed quantity,
 * the shape UpdateOrderItems reads ids from. Neither method saves, so changes persist only when
 * the caller saves the context.
 */
using System.Collections.Generic;
using System.Linq;
using Mellatec.Data.SqlClient;
using Mellatec.Api.Domain;
using Mellatec.Api;
using PelbeRex.Wms.Core;
using Mellatec.Portal.Utils;
using System.Web;
using Mellatec.Portal.ApiClient;
using Mellatec.Server.Services;
using Mellatec.Portal.Model;
using Loda.Framework.Rabbit;
using CustomerOrderItem = Mellatec.Api.Domain.CustomerOrderItem;

namespace PelbeRex.AdminApi.Core
{
    public partial class AdminManage
    {
        public List<CustomerOrderItem> GetOrderItemList(ErpEntities db, long box_id)
        {
           // Records without a stocking order item id are filtered out, so g.Key.Value cannot
           // throw; two records of 3 and 2 for one item give Quantity 5.
           return (from a in db.OutOfStorageRecords
                      join b in db.StockOutNotices on a.NoticeID equals b.NoticeID
                      where (    b.NoticeTypeId == (byte)Mellatec.Api.Enums.EnumStockOutModel.StockOutModel
                             && b.BoxId == box_id
                             && a.StockingOrderItemId.HasValue)
                      group a by a.StockingOrderItemId into g
                      select new CustomerOrderItem
                      {
                          UniqueId =  g.Key.Value,
                          Quantity = g.Sum(p=>p.Quantity)
                      } ).ToList();
        }

        public void UpdateOrderItems(ErpEntities db, List<CustomerOrderItem> list,byte statu)
        {
            foreach (var it in list)
            {
                // An id with no matching item is skipped, and its order is left untouched.
                var orderItem=db.CustomerOrderItems.FirstOrDefault(p=>p.UniqueId==it.UniqueId);
                if(orderItem!=null)
                {
                    orderItem.Status = statu;
                }

                var order = orderItem == null ? null : db.CustomerOrders.Include("CustomerOrderItems").FirstOrDefault(p => p.OrderId == orderItem.OrderId);
                if(order!=null)
                {
                    // The tracked item already carries the new status, so items at 2 and 3 give
                    // the order 2.
                    order.Status = order.CustomerOrderItems.Min(p => p.Status);
                }
            }
        }
    }
}
