/*
 * Integration tests for the admin endpoints that count, list, page and look up transnational
 * orders, on a host signed in with the given right ids and seeded from the transnational fixture
 * script. POST endpoints take an anonymous body. GET endpoints take the host's query string plus
 * their own parameters. Checks compare response fields and paging totals with the fixture's
 * orders.
 */
using System;
using System.Linq;
using Mellatec.Api.Response.Admin;
using Xunit;

namespace PelbeRex.AdminApi.Tests
{
    public class AdminOrdersTransnationalTests
    {
        /// <summary>
        /// Signs in with the given right ids, which may be none, then loads the transnational
        /// fixture script into the new host.
        /// </summary>
        private static TestHost Host(params int[] rights)
        {
            return new TestHost().SignIn(rights).Load("AdminOrdersTransnationalData.sql");
        }

        [Fact]
        public void GetTransnationalOrderAmountByTypeCountsTheWarehousesOrOneRecordsOrders()
        {
            using (var host = Host())
            {
                // Type 12 counts two orders. Adding a RecordId narrows the type 14 count to one
                // record's orders.
                Assert.Equal(2, host.Post<GetTransnationalOrderAmountByTypeResponse>("GetTransnationalOrderAmountByType", new { TypeId = 12 }).Count);
                Assert.Equal(1, host.Post<GetTransnationalOrderAmountByTypeResponse>("GetTransnationalOrderAmountByType", new { TypeId = 14, RecordId = "7c000000-0000-0000-0000-000000000001" }).Count);
            }
        }

        [Fact]
        public void GetTransnationalOrderDetailByTypeListsTheNumbersCounted()
        {
            using (var host = Host(15))
            {
                // The type 12 list names the same two orders the count above finds; the RecordId
                // filter leaves only P003.
                Assert.Equal(new[] { "P003", "P007" }, host.Post<GetTransnationalOrderDetailByTypeResponse>("GetTransnationalOrderDetailByType", new { TypeId = 12 }).List);
                Assert.Equal(new[] { "P003" }, host.Post<GetTransnationalOrderDetailByTypeResponse>("GetTransnationalOrderDetailByType", new { TypeId = 12, RecordId = "7c000000-0000-0000-0000-000000000001" }).List);
            }
        }

        [Fact]
        public void GetTransnationalOrderDetailReadsAnOrderByNumberOrBoxBarcode()
        {
            using (var host = Host(16))
            {
                // The response gathers pickup and loading names, status text and id, receiver,
                // pickup type, the single box with weight 12.5, and separate delivery and archive
                // image lists.
                var order = host.Post<GetTransnationalOrderDetailResponse>("GetTransnationalOrderDetail", new { OrderNo = "P003" });
                Assert.Equal(new object[] { "Dara", "Admin", "已装车待派送", "Vanna", (byte)12, "送货上门" }, new object[] { order.PickUpPerson, order.LoadCarPerson, order.Status, order.ReceiverName, order.StatuId, order.PickUpType });
                Assert.Equal(12.5m, Assert.Single(order.Boxes).Weight);
                Assert.Equal("http://img/p003-delivered.jpg", Assert.Single(order.ImgUrls));
                Assert.Equal("http://img/p003-archive.jpg", Assert.Single(order.ArchiveImgUrls));
                // Box barcode B3 resolves to order P003 through the same endpoint. An unknown
                // number answers an error code rather than an empty order.
                Assert.Equal("P003", host.Post<GetTransnationalOrderDetailResponse>("GetTransnationalOrderDetail", new { OrderNo = "B3" }).OrderNo);
                Assert.Equal("300.100.1", host.Post<GetTransnationalOrderDetailResponse>("GetTransnationalOrderDetail", new { OrderNo = "P999" }).ErrCode);
            }
        }

        [Fact]
        public void GetWaitTransnationalOrderListPagesTheOrdersToPickOrDeliver()
        {
            using (var host = Host())
            {
                // With pageSize 3 and pageIndex 2 the page holds only P007 out of 4, so pageIndex
                // counts from 1 here: page 1 takes three orders and page 2 the fourth.
                var page = host.Get<GetWaitTransnationalOrderListResponse>("api/GetWaitTransnationalOrderList?" + host.Query + "&pageSize=3&pageIndex=2");
                Assert.Equal(4, page.TotalCount);
                Assert.Equal("P007", Assert.Single(page.WaitTransnationalOrderList).OrderNo);
            }
        }

        [Fact]
        public void GoodFindOrderFindsTheStockOutOrderOfAGood()
        {
            using (var host = Host(53))
            {
                var found = host.Get<GetStockOutOrderResponse>("api/GoodFindOrder?" + host.Query + "&serialNo=S001");
                // A known good gives tip code 1 with its stock-out number, its creation time as a
                // formatted string and the warehouse name. An unknown serial gives tip code 3.
                Assert.Equal(new object[] { (byte)1, "SO001", "2026-01-05 10:00:00", "暹粒仓" }, new object[] { found.TipCode, found.StockOutSerialNo, found.CreatedOn, found.WarehouseName });
                Assert.Equal(3, host.Get<GetStockOutOrderResponse>("api/GoodFindOrder?" + host.Query + "&serialNo=S404").TipCode);
            }
        }

        [Fact]
        public void MyPickUpDeliveryOrderListPagesTheOrdersTheUserLoaded()
        {
            using (var host = Host())
            {
                // PageSize 2 with PageIndex 1 returns one order out of 3, so this endpoint counts
                // pages from 0: page 0 holds two orders and page 1 the third.
                var page = host.Get<GetWaitTransnationalOrderListResponse>("api/MyPickUpDeliveryOrderList?" + host.Query + "&PageSize=2&PageIndex=1&StatuId=0&WareId=6");
                Assert.Equal(3, page.TotalCount);
                Assert.Equal("P003", Assert.Single(page.WaitTransnationalOrderList).OrderNo);
                // Filtering on status 13 with WareId 0 finds only P005.
                var dispatched = host.Get<GetWaitTransnationalOrderListResponse>("api/MyPickUpDeliveryOrderList?" + host.Query + "&PageSize=2&PageIndex=0&StatuId=13&WareId=0");
                Assert.Equal("P005", Assert.Single(dispatched.WaitTransnationalOrderList).OrderNo);
            }
        }

        [Fact]
        public void MyPickUpDeliveryOrderListGivesTheUsersWaitingDeliveriesByType()
        {
            using (var host = Host())
            {
                // Without paging or filters, the call returns the user's waiting orders P003 and
                // P004 and a TypeList with one order per pickup type, joined here as type:count.
                var waiting = host.Get<GetWaitTransnationalOrderListResponse>("api/MyPickUpDeliveryOrderList?" + host.Query);
                Assert.Equal(new[] { "P003", "P004" }, waiting.WaitTransnationalOrderList.Select(p => p.OrderNo));
                Assert.Equal(new[] { "快递柜自提:1", "送货上门:1" }, waiting.TypeList.Select(p => p.PickUpType + ":" + p.Count));
            }
        }

        [Fact]
        public void OperationListPagesAWarehousesOperationRecords()
        {
            using (var host = Host(10))
            {
                // Count is the total of matching records, 2, while pageSize 1 with pageIndex 2
                // leaves one record on the page.
                var page = host.Get<OperationListResponse>("api/OperationList?" + host.Query + "&pageSize=1&pageIndex=2&typeId=1&boxTypeId=0&warehouseId=6&dateFrom=2026-01-01");
                Assert.Equal(2, page.Count);
                var record = Assert.Single(page.OperationRecordList);
                Assert.Equal(new[] { "入库", "first" }, new[] { record.OperationType, record.Remark });
            }
        }

        [Fact]
        public void PickUpBySelfFindsTheOrderByPickUpCodeOrBox()
        {
            using (var host = Host())
            {
                // Type 1 looks the order up by pickup code and type 2 by box serial; both lead to
                // P007 in warehouse 6.
                Assert.Equal("P007", host.Post<GetTransnationalOrderDetailResponse>("PickUpBySelf", new { SerialNo = "A1B2C31024", TypeId = 1, WareHouseId = 6 }).OrderNo);
                Assert.Equal("P007", host.Post<GetTransnationalOrderDetailResponse>("PickUpBySelf", new { SerialNo = "B7", TypeId = 2, WareHouseId = 6 }).OrderNo);
            }
        }
    }
}
