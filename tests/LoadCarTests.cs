/*
 * Integration tests for load cars that carry transfer cards from warehouse 6 to warehouse 9, and
 * for loading orders onto records. No fixture script is loaded: Host signs in and inserts a route
 * and two warehouses. Helpers insert cards, orders and records directly, while Car builds a loaded
 * car through the endpoints. Most tests take a car from LoadCarOfAddMain through
 * LoadCarOfAddDetail and LoadCarOfSendGood to edit, return or remove, checking which steps each
 * state allows and the card and car rows left behind.
 */
using System;
using System.Linq;
using System.Net.Http;
using Mellatec;
using Mellatec.Api.Response.Admin;
using Mellatec.Api.Response.Admin.Transfer;
using Xunit;

namespace PelbeRex.AdminApi.Tests
{
    public class LoadCarTests
    {
        /// <summary>
        /// Created once per class load and shared by every test in the class. Host inserts it as
        /// the route of warehouse 9, and tests compare stored route ids and filters against it.
        /// </summary>
        private static readonly Guid Route = Guid.NewGuid();

        /// <summary>
        /// Sets every user's working warehouse to 6, then adds the route, warehouse 6 with no route
        /// and warehouse 9 on the route. A card bound for 9 can therefore be matched to the route.
        /// The other helpers rely on these rows, so they run after Host.
        /// </summary>
        private static TestHost Host(params int[] rights)
        {
            var host = new TestHost().SignIn(rights);
            TestHost.Execute("UPDATE Users SET WorkingWarehouseId = 6");
            TestHost.Execute("INSERT INTO AbroadTransportationRoutes (UniqueId, RouteName, RouteCnName, RouteEnName, WebsiteId) VALUES (@p0, '金边-暹粒', '金边-暹粒', 'PP-SR', 1)", Route);
            TestHost.Execute("INSERT INTO Warehouses (WarehouseId, WarehouseName, RouteId) VALUES (6, '金边仓', NULL), (9, '暹粒仓', @p0)", Route);
            return host;
        }

        /// <summary>
        /// Inserts a transfer card from warehouse 6 to 9 with card type 5, created now by user 1,
        /// and returns its new id. The default status 3 is the one the Car helper loads from and
        /// the one a card returns to after removal or return.
        /// </summary>
        private static Guid Card(string serialNo, int statuId = 3)
        {
            var id = Guid.NewGuid();
            TestHost.Execute("INSERT INTO AbroadStockOutCardRecords (UniqueId, SerialNo, WarehouseId, TargetWarehouseId, CardTypeId, StatuId, CreatedOn, CreatedById, CreatedByName) VALUES (@p0, @p1, 6, 9, 5, @p2, @p3, 1, 'Admin')",
                id, serialNo, statuId, DateTime.Now);
            return id;
        }

        /// <summary>
        /// A load car made through the jobs, carrying the transfer cards of the given numbers.
        /// </summary>
        private static Guid Car(TestHost host, params string[] serialNos)
        {
            // Each number gets a card first. The first number creates the car, whose record id is
            // parsed from the response, so at least one number must be passed; the rest join
            // through LoadCarOfAddDetail, and each join is asserted to succeed.
            foreach (var serialNo in serialNos)
            {
                Card(serialNo);
            }
            var car = Guid.Parse(host.Post<LoadCarOfAddMainResponse>("LoadCarOfAddMain", new { TransferNo = serialNos[0], CarNumName = "3A-1234", DriverName = "Dara", DriverTel = "012345" }).RecordUniqueId);
            for (var i = 1; i < serialNos.Length; i++)
            {
                Assert.Null(host.Post<MellatecResponse>("LoadCarOfAddDetail", new { RecordUniqueId = car, TransferNo = serialNos[i] }).ErrCode);
            }
            return car;
        }

        /// <summary>
        /// Sends the car with the same car number and driver details used to build it and a send
        /// time of 8:00 today; tests read its error code or message.
        /// </summary>
        private static MellatecResponse Send(TestHost host, Guid car)
        {
            return host.Post<MellatecResponse>("LoadCarOfSendGood", new { RecordUniqueId = car, CarNumName = "3A-1234", DriverName = "Dara", DriverTel = "012345", SendGoodTime = DateTime.Today.AddHours(8) });
        }

        /// <summary>
        /// Inserts an order in warehouse 6 with the given status and an optional record id, stored
        /// as null when omitted, and returns its unique id. TransnationalId is not set here.
        /// </summary>
        private static Guid Order(string orderNo, int statuId, Guid? recordId = null)
        {
            var id = Guid.NewGuid();
            TestHost.Execute("INSERT INTO TransnationalExpressOrders (UniqueId, OrderNo, CreatedOn, WarehouseId, StatuId, CustomerCode, Mobile, RecordId) VALUES (@p0, @p1, @p2, 6, @p3, 'C001', '0889', @p4)",
                id, orderNo, DateTime.Now, statuId, recordId);
            return id;
        }

        /// <summary>
        /// Inserts a record in warehouse 6 with status 1, no target warehouse and card type 1
        /// unless given, created by user 1.
        /// </summary>
        private static Guid DeliveryRecord(string serialNo, int cardTypeId = 1)
        {
            var id = Guid.NewGuid();
            TestHost.Execute("INSERT INTO AbroadStockOutCardRecords (UniqueId, SerialNo, WarehouseId, CardTypeId, StatuId, CreatedOn, CreatedById, CreatedByName) VALUES (@p0, @p1, 6, @p2, 1, @p3, 1, 'Admin')",
                id, serialNo, cardTypeId, DateTime.Now);
            return id;
        }

        [Fact]
        public void LoadCarOfAddMainCreatesALoadCarOnTheTargetsRoute()
        {
            using (var host = Host())
            {
                // The new car takes the route of the card's target warehouse 9 and starts at
                // status 1; the card moves from status 3 to 1 and gets the same route.
                var card = Card("Z1");
                var added = host.Post<LoadCarOfAddMainResponse>("LoadCarOfAddMain", new { TransferNo = "Z1", CarNumName = "3A-1234", DriverName = "Dara", DriverTel = "012345" });
                Assert.Null(added.ErrCode);
                Assert.Equal(Route, TestHost.Scalar("SELECT RouteId FROM AbroadTransferLoadCarRecords WHERE UniqueId = @p0 AND StatuId = 1", Guid.Parse(added.RecordUniqueId)));
                Assert.Equal(1L, TestHost.Scalar("SELECT COUNT(*) FROM AbroadStockOutCardRecords WHERE UniqueId = @p0 AND StatuId = 1 AND RouteId = @p1", card, Route));
            }
        }

        [Fact]
        public void LoadCarOfAddDetailAddsACardToALoadingCar()
        {
            using (var host = Host())
            {
                var car = Car(host, "Z1");
                Card("Z2");
                // Adding Z2 works once and a second add is refused. The car then has two details,
                // each carrying the target warehouse name.
                Assert.Null(host.Post<LoadCarOfAddDetailResponse>("LoadCarOfAddDetail", new { RecordUniqueId = car, TransferNo = "Z2" }).ErrCode);
                Assert.Equal("已装车，无法操作", host.Post<MellatecResponse>("LoadCarOfAddDetail", new { RecordUniqueId = car, TransferNo = "Z2" }).ErrMsg);
                Assert.Equal(2L, TestHost.Scalar("SELECT COUNT(*) FROM AbroadTransferLoadCarDetails WHERE RecordUniqueId = @p0 AND TargetWarehouseName = '暹粒仓'", car));
            }
        }

        [Fact]
        public void LoadCarOfQueryListFindsLoadCarsByTheCardsOnThem()
        {
            using (var host = Host())
            {
                Car(host, "Z1", "Z2");
                Car(host, "Z3");
                // Count is the number of cars, 2, whatever the page size, while DetailsList holds
                // only the page.
                var all = host.Post<LoadCarOfQueryListResponse>("LoadCarOfQueryList", new { PageSize = 10, PageIndex = 1 });
                Assert.Equal(2, all.Count);
                var page = host.Post<LoadCarOfQueryListResponse>("LoadCarOfQueryList", new { PageSize = 1, PageIndex = 1 });
                Assert.Equal(2, page.Count);
                Assert.Single(page.DetailsList);
                // Filtering by card Z2 and the route finds the first car, with its route name,
                // status text and car number.
                var found = Assert.Single(host.Post<LoadCarOfQueryListResponse>("LoadCarOfQueryList", new { TransferNo = "Z2", RouteId = Route.ToString() }).DetailsList);
                Assert.Equal("金边-暹粒", found.RouteName);
                Assert.Equal("装车中", found.StatuName);
                Assert.Equal("3A-1234", found.CarNumName);
            }
        }

        [Fact]
        public void LoadCarOfDetailShowsTheCarAndItsCards()
        {
            using (var host = Host(105))
            {
                var car = Car(host, "Z1", "Z2");
                // Count is the card total, 2, though the page holds one. For a car not yet sent,
                // scanning and sending are offered and editing is not.
                var detail = host.Post<LoadCarOfDetailResponse>("LoadCarOfDetail", new { RecordUniqueId = car, PageIndex = 1, PageSize = 1 });
                Assert.Null(detail.ErrCode);
                Assert.Equal("金边-暹粒", detail.RouteName);
                Assert.Equal(2, detail.Count);
                Assert.True(detail.ShowScan && detail.ShowSendGood && !detail.ShowEdite);
                Assert.Equal("已装车", Assert.Single(detail.DetailsList).StatuName);
            }
        }

        [Fact]
        public void LoadCarOfRemoveTakesACardOffTheCar()
        {
            using (var host = Host())
            {
                var car = Car(host, "Z1", "Z2");
                // The detail row is found through the card it points to. Removing it puts Z2 back
                // at status 3 with no route, and one undeleted detail, for Z1, stays on the car.
                var detail = TestHost.Scalar("SELECT d.UniqueId FROM AbroadTransferLoadCarDetails d JOIN AbroadStockOutCardRecords c ON c.UniqueId = d.BusinessUniqueId WHERE c.SerialNo = 'Z2'");
                Assert.Equal("操作成功", host.Post<LoadCarOfRemoveResponse>("LoadCarOfRemove", new { RecordUniqueId = detail }).Message);
                Assert.Equal(1L, TestHost.Scalar("SELECT COUNT(*) FROM AbroadStockOutCardRecords WHERE SerialNo = 'Z2' AND RouteId IS NULL AND StatuId = 3"));
                Assert.Equal(1L, TestHost.Scalar("SELECT COUNT(*) FROM AbroadTransferLoadCarDetails WHERE RecordUniqueId = @p0 AND DeletionStateCode = 0", car));
            }
        }

        [Fact]
        public void LoadCarOfSendGoodSendsTheCarWithItsCards()
        {
            using (var host = Host())
            {
                var car = Car(host, "Z1", "Z2");
                // Sending sets the car to status 2 with the sender's name. Both cards move to
                // status 2, take the car number as their card order number and get a stock-out
                // time.
                Assert.Null(Send(host, car).ErrCode);
                Assert.Equal(1L, TestHost.Scalar("SELECT COUNT(*) FROM AbroadTransferLoadCarRecords WHERE UniqueId = @p0 AND StatuId = 2 AND DeliveryByName = 'Admin'", car));
                Assert.Equal(2L, TestHost.Scalar("SELECT COUNT(*) FROM AbroadStockOutCardRecords WHERE StatuId = 2 AND CardOrderNo = '3A-1234' AND StockOutOn IS NOT NULL"));
            }
        }

        [Fact]
        public void LoadCarOfEditChangesTheDriverOfASentCar()
        {
            using (var host = Host())
            {
                var car = Car(host, "Z1");
                Send(host, car);
                // Editing a sent car writes the new car number and contact to the car and copies
                // the car number onto its card.
                Assert.Null(host.Post<LoadCarOfEditResponse>("LoadCarOfEdit", new { RecordUniqueId = car, CarNumName = "3B-9999", DriverName = "Sok", DriverTel = "099", SendGoodTime = DateTime.Today.AddHours(9) }).ErrCode);
                Assert.Equal("Sok", TestHost.Scalar("SELECT CarrierContact FROM AbroadTransferLoadCarRecords WHERE CarNumber = '3B-9999'"));
                Assert.Equal("3B-9999", TestHost.Scalar("SELECT CardOrderNo FROM AbroadStockOutCardRecords WHERE SerialNo = 'Z1'"));
            }
        }

        [Fact]
        public void LoadCarOfReturnTakesACardBackFromASentCar()
        {
            using (var host = Host())
            {
                var car = Car(host, "Z1", "Z2");
                Send(host, car);
                // Returning Z1 after sending puts it back at status 3 and clears its card order
                // number; the operation log keeps a remark for reason 2.
                Assert.Equal("操作成功", host.Post<LoadCarOfReturnResponse>("LoadCarOfReturn", new { TransferNo = "Z1", ReturnReasonId = 2 }).Message);
                Assert.Equal(1L, TestHost.Scalar("SELECT COUNT(*) FROM AbroadStockOutCardRecords WHERE SerialNo = 'Z1' AND StatuId = 3 AND CardOrderNo IS NULL"));
                Assert.Equal("包裹破损", TestHost.Scalar("SELECT Remark FROM TransferOperationLogs WHERE OperationType = 3"));
            }
        }

        [Fact]
        public void LoadCarStateRulesRefuseOrDeleteTheCar()
        {
            using (var host = Host())
            {
                var car = Car(host, "Z1", "Z2");
                Card("Z3");
                // Before sending, edit and return are both refused. Sending works once, and after
                // that a repeat send and adding Z3 are refused.
                Assert.Equal("非正在派送状态无法操作", host.Post<MellatecResponse>("LoadCarOfEdit", new { RecordUniqueId = car, CarNumName = "3B", DriverName = "Sok", DriverTel = "099" }).ErrMsg);
                Assert.Equal("非Delivery状态无法操作", host.Post<MellatecResponse>("LoadCarOfReturn", new { TransferNo = "Z1", ReturnReasonId = 1 }).ErrMsg);
                Assert.Null(Send(host, car).ErrCode);
                Assert.Equal("已装车，无法操作", Send(host, car).ErrMsg);
                Assert.Equal("非等待派送状态，无法操作", host.Post<MellatecResponse>("LoadCarOfAddDetail", new { RecordUniqueId = car, TransferNo = "Z3" }).ErrMsg);
                // Returning Z1 succeeds with a plain message. Returning Z2, the last card left,
                // adds a note and deletes the car row.
                Assert.Equal("操作成功", host.Post<MellatecResponse>("LoadCarOfReturn", new { TransferNo = "Z1", ReturnReasonId = 1 }).Message);
                Assert.Equal("操作成功;当前是最后一条明细，对应装车单已删除", host.Post<MellatecResponse>("LoadCarOfReturn", new { TransferNo = "Z2", ReturnReasonId = 3 }).Message);
                Assert.Equal(0L, TestHost.Scalar("SELECT COUNT(*) FROM AbroadTransferLoadCarRecords WHERE UniqueId = @p0", car));

                // Removing the only detail of a second car deletes that car too, leaving no car
                // rows.
                var other = Car(host, "Z3");
                var detail = TestHost.Scalar("SELECT UniqueId FROM AbroadTransferLoadCarDetails WHERE RecordUniqueId = @p0", other);
                Assert.Equal("操作成功;当前是最后一条明细，对应装车单已删除", host.Post<MellatecResponse>("LoadCarOfRemove", new { RecordUniqueId = detail }).Message);
                Assert.Equal(0L, TestHost.Scalar("SELECT COUNT(*) FROM AbroadTransferLoadCarRecords"));
            }
        }

        [Fact]
        public void LoadCarLoadsOrdersByNumberAndByBox()
        {
            using (var host = Host(17))
            {
                // P100 is at status 8. P101 is linked to box B1 through an order item on stock-out
                // box 7, so the box can stand in for the order number.
                Order("P100", 8);
                var order = Order("P101", 1);
                TestHost.Execute("INSERT INTO DistributionServiceBoxes (BoxSerialNo) VALUES ('B1')");
                TestHost.Execute("INSERT INTO StockOutBoxes (BoxId, UniqueId, BoxSerialNo, WarehouseId) VALUES (7, @p0, 'B1', 6)", Guid.NewGuid());
                TestHost.Execute("INSERT INTO TransnationalExpressOrderItems (UniqueId, TransnationalId, BoxId) SELECT @p0, TransnationalId, 7 FROM TransnationalExpressOrders WHERE UniqueId = @p1", Guid.NewGuid(), order);
                var loaded = host.Post<LoadCarResponse>("LoadCar", new { OrderNo = "P100" });
                Assert.Null(loaded.ErrCode);
                Assert.Equal("P100", Assert.Single(loaded.OrderList).OrderNo);
                // Sending B1 with the first RecordId loads P101 onto the same record, giving two
                // waiting orders and the same serial number. Loading P100 again is refused, and
                // each loaded order leaves one type 12 operation record.
                var byBox = host.Post<LoadCarResponse>("LoadCar", new { OrderNo = "B1", RecordId = loaded.RecordId });
                Assert.Equal(2, byBox.WaitOutCount);
                Assert.Equal(loaded.SerialNo, byBox.SerialNo);
                Assert.Equal("请勿重复扫描装车", host.Post<LoadCarResponse>("LoadCar", new { OrderNo = "P100" }).ErrMsg);
                Assert.Equal(2L, TestHost.Scalar("SELECT COUNT(*) FROM TransnationalOrderOperationRecords WHERE TypeId = 12"));
            }
        }

        [Fact]
        public void LoadCarGetListsTheOrdersOfARecord()
        {
            using (var host = Host(17))
            {
                // Both orders belong to record L1. The status 13 order counts as sent out and the
                // status 12 order as waiting, giving one of each, and each order carries its
                // remind count and time.
                var record = DeliveryRecord("L1");
                Order("P100", 12, record);
                Order("P101", 13, record);
                var reminded = DateTime.Today.AddHours(9);
                TestHost.Execute("UPDATE TransnationalExpressOrders SET RemindCount = 2, LastRemindTime = @p0 WHERE OrderNo = 'P100'", reminded);
                var detail = host.Get<LoadCarResponse>("api/LoadCar?" + host.Query + "&record_id=" + record);
                Assert.Equal("L1", detail.SerialNo);
                Assert.Equal(1, detail.HasOutCount);
                Assert.Equal(1, detail.WaitOutCount);
                Assert.Equal(2, detail.OrderList.Count);
                var order = detail.OrderList.Single(p => p.OrderNo == "P100");
                Assert.Equal(2, order.RemindCount);
                Assert.Equal(reminded, order.LastRemindTime);
            }
        }

        [Fact]
        public void LoadCarListPagesTheUsersRecords()
        {
            using (var host = Host(22))
            {
                // L1 and L2 are created by user 1 and L3 by user 2, so the list counts 2 and shows
                // one per page, named after warehouse 6.
                DeliveryRecord("L1");
                DeliveryRecord("L2", 2);
                TestHost.Execute("INSERT INTO AbroadStockOutCardRecords (UniqueId, SerialNo, WarehouseId, CardTypeId, StatuId, CreatedOn, CreatedById) VALUES (@p0, 'L3', 6, 1, 1, @p1, 2)", Guid.NewGuid(), DateTime.Now);
                var list = host.Post<LoadCarListResponse>("LoadCarList", new { PageSize = 1, PageIndex = 1, WarehouseId = 6, StartDate = DateTime.Today.ToString("yyyy-MM-dd") });
                Assert.Null(list.ErrCode);
                Assert.Equal(2, list.Count);
                Assert.Equal("金边仓", Assert.Single(list.List).WareHouseName);
            }
        }

        [Fact]
        public void PickingLoadCarLoadsTheOrdersOfAHandOver()
        {
            using (var host = Host(17))
            {
                // Two orders at status 11 are tied to hand-over H1 by type 11 operation records
                // whose BusinessId is the hand-over id. Loading by H1 loads both and moves the
                // hand-over from status 2 to 3; loading it again answers an error code.
                var handOver = Guid.NewGuid();
                TestHost.Execute("INSERT INTO TransnationalOrder2PickingHandOvers (UniqueId, SerialNo, WarehouseId, StatuId) VALUES (@p0, 'H1', 6, 2)", handOver);
                foreach (var orderNo in new[] { "P100", "P101" })
                {
                    var order = Order(orderNo, 11);
                    TestHost.Execute("INSERT INTO TransnationalOrderOperationRecords (UniqueId, TransnationalId, TypeId, OperationTime, OperationById, BusinessId) SELECT @p0, TransnationalId, 11, @p1, 1, @p2 FROM TransnationalExpressOrders WHERE UniqueId = @p3",
                        Guid.NewGuid(), DateTime.Now, handOver, order);
                }
                var loaded = host.Post<LoadCarResponse>("PickingLoadCar", new { OrderNo = "H1" });
                Assert.Null(loaded.ErrCode);
                Assert.Equal(2, loaded.OrderList.Count);
                Assert.Equal(1L, TestHost.Scalar("SELECT COUNT(*) FROM TransnationalOrder2PickingHandOvers WHERE StatuId = 3"));
                Assert.Equal("300.255.119", host.Post<LoadCarResponse>("PickingLoadCar", new { OrderNo = "H1" }).ErrCode);
            }
        }

        [Fact]
        public void SetLoadCarExpectSendTimeSetsItOnce()
        {
            using (var host = Host())
            {
                // The expected time is sent at minute precision and stored with the setter's name.
                // A second set on the same record is refused.
                var record = DeliveryRecord("L1");
                var time = DateTime.Today.AddDays(1).AddHours(10);
                Assert.Null(host.Post<LoadCarResponse>("SetLoadCarExpectSendTime", new { RecordId = record, ExpectTime = time.ToString("yyyy-MM-dd HH:mm") }).ErrCode);
                Assert.Equal(time, Convert.ToDateTime(TestHost.Scalar("SELECT ExpectSendTime FROM AbroadStockOutCardRecords WHERE ExpectSendByName = 'Admin'")));
                Assert.Equal("已设置预计派送时间，请勿重复设置", host.Post<LoadCarResponse>("SetLoadCarExpectSendTime", new { RecordId = record, ExpectTime = time.ToString("yyyy-MM-dd HH:mm") }).ErrMsg);
            }
        }
    }
}
