/*
 * Integration tests for the admin picking, return, release, collect-bill and scan-sign endpoints.
 * Each test gets a new host that signs in with the given right ids and loads the picking fixture
 * script. It posts to an endpoint through that host, then checks the response's error code, tip
 * code or message, or reads rows directly through the static TestHost.Scalar. Several tests call
 * the same endpoint twice, so the second call shows that the first one changed state. The return
 * test also reads a RabbitMQ queue and the list of sent texts.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using Mellatec.Api;
using Mellatec.Api.Response.Admin;
using Mellatec.Security;
using Mellatec.Server.Services;
using Newtonsoft.Json;
using RabbitMQ.Client;
using Xunit;

namespace PelbeRex.AdminApi.Tests
{
    public class AdminOrdersPickingTests
    {
        /// <summary>
        /// Calls SignIn, then Load, on a new host that the caller disposes with using. Passing no
        /// rights gives an empty array, which tests use for endpoints that answer without a granted
        /// right.
        /// </summary>
        private static TestHost Host(params int[] rights)
        {
            return new TestHost().SignIn(rights).Load("AdminOrdersPickingData.sql");
        }

        /// <summary>
        /// Reads one order's current status straight from the table. Scalars come back boxed, and
        /// COUNT comes back as a long, as the 0L checks show. Callers therefore pass the status
        /// through Convert.ToInt32 before comparing it with int literals.
        /// </summary>
        private static object Statu(string orderNo)
        {
            return TestHost.Scalar("SELECT StatuId FROM TransnationalExpressOrders WHERE OrderNo = @p0", orderNo);
        }

        /// <summary>
        /// Seeds one sign-failure row for an order id, with FailedNumber 1, failedOn as both
        /// failure and creation time, and user 1 as creator. Each call uses a new Guid, so repeated
        /// calls add separate rows and build up a failure count.
        /// </summary>
        private static void Failed(long transnationalId, DateTime failedOn)
        {
            TestHost.Execute("INSERT INTO TransnationalExpressSignFaileds (UniqueId, TransnationalId, FailedNumber, FailedOn, CreateOn, CreatedById) VALUES (@p0, @p1, 1, @p2, @p2, 1)", Guid.NewGuid(), transnationalId, failedOn);
        }

        [Fact]
        public void PickGoodsPicksAWaitingOrder()
        {
            using (var host = Host(18))
            {
                // The number is padded with spaces and is still accepted, so the endpoint trims it
                // before lookup; a successful pick leaves status 11.
                Assert.Null(host.Post<PickGoodsResponse>("PickGoods", new { OrderNo = " Q001 " }).ErrCode);
                Assert.Equal(11, Convert.ToInt32(Statu("Q001")));
                // Picking the same order again, now at status 11, is refused with an error code.
                Assert.Equal("300.255.121", host.Post<PickGoodsResponse>("PickGoods", new { OrderNo = "Q001" }).ErrCode);
            }
        }

        [Fact]
        public void PickGoodsByBoxSerailLoadsTheOrderWithItsLastBox()
        {
            using (var host = Host(18))
            {
                // Picking by the first box moves the order to 11. Picking by the second box moves
                // it to 12 and writes a type 12 operation record under the signed-in name, so the
                // order only passes 11 once its last box is scanned.
                Assert.Null(host.Post<PickGoodsByBoxSerailResponse>("PickGoodsByBoxSerail", new { OrderNo = "Q002", BoxSerialNo = "D21" }).ErrCode);
                Assert.Equal(11, Convert.ToInt32(Statu("Q002")));
                Assert.Null(host.Post<PickGoodsByBoxSerailResponse>("PickGoodsByBoxSerail", new { OrderNo = "Q002", BoxSerialNo = "D22" }).ErrCode);
                Assert.Equal(12, Convert.ToInt32(Statu("Q002")));
                Assert.Equal("Admin", TestHost.Scalar("SELECT OperationByName FROM TransnationalOrderOperationRecords WHERE TransnationalId = 12 AND TypeId = 12"));
            }
        }

        [Fact]
        public void RemoveBoxFromOrderPutsAnUnpickedBoxBackInStock()
        {
            using (var host = Host(23))
            {
                // D24 is refused with an error code while D23 is accepted. Afterwards the box has
                // no order item, its stock status is 5, and the order falls back to status 1.
                Assert.Equal("300.255.107", host.Post<RemoveBoxFromOrderResponse>("RemoveBoxFromOrder", new { OrderNo = "Q003", BoxSerialNo = "D24" }).ErrCode);
                Assert.Null(host.Post<RemoveBoxFromOrderResponse>("RemoveBoxFromOrder", new { OrderNo = "Q003", BoxSerialNo = "D23" }).ErrCode);
                Assert.Equal(0L, TestHost.Scalar("SELECT COUNT(*) FROM TransnationalExpressOrderItems WHERE BoxId = 23"));
                Assert.Equal(5, Convert.ToInt32(TestHost.Scalar("SELECT InStockStatusId FROM StockOutBoxes WHERE BoxId = 23")));
                Assert.Equal(1, Convert.ToInt32(Statu("Q003")));
            }
        }

        [Fact]
        public void SetOrderReturnWarehouseSendsTheOrderBackWithAnSmsAndAQueuedFailure()
        {
            using (var host = Host())
            using (var connection = new ConnectionFactory { HostName = "127.0.0.1" }.CreateConnection())
            using (var channel = connection.CreateModel())
            {
                // Declaring the queue (non-durable, non-exclusive, not auto-deleted) makes sure it
                // exists before the purge. The purge drops earlier messages, so the single
                // BasicGet below reads only what this return produced.
                channel.QueueDeclare(RabbitMqExchangeAndKeyConst.EndParcelSignFailed.Queue, false, false, false, null);
                channel.QueuePurge(RabbitMqExchangeAndKeyConst.EndParcelSignFailed.Queue);
                Assert.Null(host.Post<GetTransnationalOrderDetailResponse>("SetOrderReturnWarehouse", new { OrderNo = "Q004", ReasonId = 2, Remark = "not at home" }).ErrCode);
                Assert.Equal(21, Convert.ToInt32(Statu("Q004")));
                // The text is taken from the static list kept by SmsService; the test checks its
                // start and that it contains the receiver's number.
                Assert.Contains(SmsService.Sent, sms => sms.StartsWith("0894 (website 3)") && sms.Contains("023888999"));
                // BasicGet with auto-ack takes one message off the queue. Its body is UTF-8 JSON
                // holding an array of Guids, and Assert.Single demands exactly one, which must
                // name a failure row with the expected express number and status.
                var failed = JsonConvert.DeserializeObject<Guid[]>(Encoding.UTF8.GetString(channel.BasicGet(RabbitMqExchangeAndKeyConst.EndParcelSignFailed.Queue, true).Body.ToArray()));
                Assert.Equal("D25 5526", TestHost.Scalar("SELECT ExpressNo || ' ' || FailedStatus FROM TransnationalExpressSignFaileds WHERE UniqueId = @p0", Assert.Single(failed).ToString()));
            }
        }

        [Fact]
        public void SetOrderReturnWarehouseAllowsThreeReturnsADayThreeHoursApart()
        {
            using (var host = Host())
            {
                // Failure times use UTC plus eight hours. Order id 16 gets three failures now, id
                // 17 one failure now, and id 18 one failure four hours ago. The three posts then
                // expect a refusal for the daily count of three, a refusal for under three hours,
                // and an acceptance.
                var now = DateTime.UtcNow.AddHours(8);
                Failed(16, now);
                Failed(16, now);
                Failed(16, now);
                Failed(17, now);
                Failed(18, now.AddHours(-4));
                Assert.Contains("3次", host.Post<GetTransnationalOrderDetailResponse>("SetOrderReturnWarehouse", new { OrderNo = "Q006", ReasonId = 1 }).ErrMsg);
                Assert.Contains("不足3小时", host.Post<GetTransnationalOrderDetailResponse>("SetOrderReturnWarehouse", new { OrderNo = "Q007", ReasonId = 1 }).ErrMsg);
                Assert.Null(host.Post<GetTransnationalOrderDetailResponse>("SetOrderReturnWarehouse", new { OrderNo = "Q008", ReasonId = 1 }).ErrCode);
                // Statuses 12, 12, 21: the two refused orders stay at 12, and only the accepted
                // one moves to 21, the status the previous test expects after a return.
                Assert.Equal(new[] { 12, 12, 21 }, new[] { "Q006", "Q007", "Q008" }.Select(p => Convert.ToInt32(Statu(p))));
            }
        }

        [Fact]
        public void ReleaseCargoDispatchesAnOrderWithItsPhotos()
        {
            using (var host = Host())
            {
                // A request sent without the host's signature is refused with 403.
                Assert.Equal("403", host.PostUnsigned<ReleaseCargoResponse>("ReleaseCargo", new { OrderNo = "Q005", ImgUrlList = new[] { "q005.jpg" } }).ErrCode);
                // One image is a bare file name and one a full URL. The stored type 8 rows show
                // the full URL kept as given and the bare name saved with a path in front of it.
                Assert.Null(host.Post<ReleaseCargoResponse>("ReleaseCargo", new { OrderNo = "Q005", ImgUrlList = new[] { "q005-door.jpg", "https://img.example/q005.jpg" } }).ErrCode);
                Assert.Equal(13, Convert.ToInt32(Statu("Q005")));
                Assert.Equal("https://img.example/q005.jpg", TestHost.Scalar("SELECT MAX(ImageUrl) FROM TransnationalExpressOrder2ImgageInfos WHERE TypeId = 8"));
                Assert.EndsWith("/q005-door.jpg", (string)TestHost.Scalar("SELECT MIN(ImageUrl) FROM TransnationalExpressOrder2ImgageInfos WHERE TypeId = 8"));
                // Release writes exactly one async processing row for the order's business id.
                Assert.Equal(1L, TestHost.Scalar("SELECT COUNT(*) FROM AsyncProcessingRecords WHERE BussinessId = '6e000000-0000-0000-0000-000000000015'"));
                // Releasing an order already at status 13 is refused with an error code.
                Assert.Equal("300.254.114", host.Post<ReleaseCargoResponse>("ReleaseCargo", new { OrderNo = "Q005", ImgUrlList = new[] { "q005.jpg" } }).ErrCode);
            }
        }

        [Fact]
        public void ScanBoxSerialPacksABoxIntoACollectBill()
        {
            using (var host = Host(3))
            {
                var bill = host.Post<ScanCollectSerialNoResponse>("ScanBoxSerial", new { BoxSerialNo = "Z31", CollectSerialNo = "C100" });
                // The bill holds the one scanned box, with a piece count of 1 and weight 3.5.
                // Scanning the same box into the same bill again answers 500.
                Assert.Equal(new object[] { "Z31", 1, 3.5m }, new object[] { Assert.Single(bill.BoxList), bill.TotalPcs, bill.TotalWeight });
                Assert.Equal("500", host.Post<ScanCollectSerialNoResponse>("ScanBoxSerial", new { BoxSerialNo = "Z31", CollectSerialNo = "C100" }).ErrCode);
            }
        }

        [Fact]
        public void ScanCollectSerialNoShowsAndConfirmsACollectBillFoundByItsBox()
        {
            using (var host = Host(20))
            {
                // The value sent as CollectSerialNo is a box serial, yet the answer is bill C200
                // with that box, so a bill can be found through a box on it.
                var bill = host.Post<ScanCollectSerialNoResponse>("ScanCollectSerialNo", new { CollectSerialNo = "Z32", WareHouseId = 9 });
                Assert.Equal(new object[] { "C200", 1, "Z32" }, new object[] { bill.CollectSerialNo, bill.WarehouseId, Assert.Single(bill.BoxList) });
                // Confirming with warehouse 9 moves box 32 into warehouse 9 with in-stock status
                // 5, in the response and in the table.
                var confirmed = host.Post<ScanCollectSerialNoResponse>("ScanCollectSerialNo", new { CollectSerialNo = "C200", WareHouseId = 9, IsConfirm = true });
                Assert.Equal(new object[] { 9, (byte)5 }, new object[] { confirmed.WarehouseId, confirmed.InStockStatusId });
                Assert.Equal("9 5", TestHost.Scalar("SELECT WarehouseId || ' ' || InStockStatusId FROM StockOutBoxes WHERE BoxId = 32"));
            }
        }

        [Fact]
        public void SingleBoxSignSignsABoxIntoAStorage()
        {
            using (var host = Host(RightIds.BillEnquiries))
            {
                // Warehouse 6 is refused with 500 and warehouse 9 is accepted for storage 901. The
                // box ends up in warehouse 9, storage 901, with in-stock status 5.
                Assert.Equal("500", host.Post<AdminSingleBoxSignResponse>("SingleBoxSign", new { BoxSerialNo = "Z40", WarehouseId = 6, StorageId = 901 }).ErrCode);
                Assert.Null(host.Post<AdminSingleBoxSignResponse>("SingleBoxSign", new { BoxSerialNo = "Z40", WarehouseId = 9, StorageId = 901 }).ErrCode);
                Assert.Equal("9 901 5", TestHost.Scalar("SELECT WarehouseId || ' ' || StorageId || ' ' || InStockStatusId FROM StockOutBoxes WHERE BoxId = 40"));
            }
        }

        [Fact]
        public void ScanExpressNoSignSignsANumberOnce()
        {
            using (var host = Host(36))
            {
                Assert.Equal("403", host.PostUnsigned<SignForPackageResponse>("ScanExpressNoSign", new { CompanyId = 7, ExpressNo = "YT200", WarehouseId = 6 }).ErrCode);
                // Tip code 1 marks the first scan as signed.
                Assert.Equal(1, host.Post<SignForPackageResponse>("ScanExpressNoSign", new { CompanyId = 7, ExpressNo = "YT200", WarehouseId = 6 }).TipCode);
                // Polls up to 50 times with 100 ms sleeps, about five seconds, until a sign record
                // for the number exists. The repeat scan thus runs after the first scan's record
                // is written, and it then answers tip code 3.
                for (var i = 0; i < 50 && (long)TestHost.Scalar("SELECT COUNT(*) FROM PackageSignRecords WHERE ExpressNo = 'YT200'") == 0; i++)
                {
                    Thread.Sleep(100);
                }
                Assert.Equal(3, host.Post<SignForPackageResponse>("ScanExpressNoSign", new { CompanyId = 7, ExpressNo = "YT200", WarehouseId = 6 }).TipCode);
            }
        }

        [Fact]
        public void SignForPackageRefusesANumberAlreadySigned()
        {
            using (var host = Host(RightIds.ExpressInquiries))
            {
                Assert.Equal("403", host.PostUnsigned<SignForPackageResponse>("SignForPackage", new { CompanyId = 8, ExpressNo = "YT100", WarehouseId = 6 }).ErrCode);
                // Company 7 gets tip code 3 for YT100, while company 8 with the same number gets
                // tip code 1, so the check is made on company and number together.
                Assert.Equal(3, host.Post<SignForPackageResponse>("SignForPackage", new { CompanyId = 7, ExpressNo = "YT100", WarehouseId = 6 }).TipCode);
                Assert.Equal(1, host.Post<SignForPackageResponse>("SignForPackage", new { CompanyId = 8, ExpressNo = "YT100", WarehouseId = 6 }).TipCode);
            }
        }
    }
}
