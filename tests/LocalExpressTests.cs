/*
 * Integration tests for the admin API's local parcel endpoints, run against a TestHost seeded from
 * LocalExpressData.sql. Each test builds its own host through Host(). It calls endpoints with Get,
 * which takes a query string after host.Query, or with Post, which sends a JSON body to a named
 * action. It then checks either the typed response or the tables directly through TestHost.Scalar
 * and TestHost.Execute. Several tests first change seed rows with Execute, so that statement must
 * run before the call it prepares. One test also starts a Python payment stub, and another reads a
 * RabbitMQ queue on 127.0.0.1.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using Mellatec.Api.Eto;
using Mellatec.Api.Response.Admin;
using Mellatec.Api.Response.Express;
using Mellatec.Portal.ApiClient;
using Mellatec.Server.Services;
using Newtonsoft.Json;
using RabbitMQ.Client;
using Xunit;

namespace PelbeRex.AdminApi.Tests
{
    public class LocalExpressTests
    {
        /// <summary>
        /// Id of the seeded parcel LE001; the tests link it to that number through
        /// GetCustomerIdentityInfoesForExpressId and the notice text in PackageSignatureConfirm.
        /// </summary>
        private const string E1 = "e0000000-0000-0000-0000-000000000001";
        /// <summary>
        /// Id of the seeded parcel LE003; the payment test expects this id's QR string to contain
        /// LE003.
        /// </summary>
        private const string E3 = "e0000000-0000-0000-0000-000000000003";
        /// <summary>
        /// Receiver and Sender are sent as-is in the ExpressConfirm and ExpressHelpOrder bodies, so
        /// both tests post the same contact data. The receiver name and mobile match what the seed
        /// gives LE001, so confirming LE001 keeps those values.
        /// </summary>
        private static readonly object Receiver = new { UserName = "Sok", Mobile = "011111111", Address = "St 2" };
        private static readonly object Sender = new { UserName = "Dara", Mobile = "010000000", Address = "St 1" };

        /// <summary>
        /// Gives each test a fresh host that is already signed in and has the seed script loaded.
        /// Every test disposes the host in a using block, so none of them depends on another's
        /// changes.
        /// </summary>
        private static TestHost Host()
        {
            return new TestHost().SignIn().Load("LocalExpressData.sql");
        }

        [Fact]
        public void ExpressListFiltersAndPagesTheWorkingWarehouseParcels()
        {
            using (var host = Host())
            {
                // PageSize=1 keeps only the first row, yet TotalCount still reports all 3 matches.
                // This shows the count is taken before paging and that LE003 sorts first. With
                // ExpressStatuId=100, parcels of the differing statuses below all come back.
                var all = host.Get<ExpressListResponse>("api/ExpressList?" + host.Query + "&PageIndex=1&PageSize=1&ExpressStatuId=100&DateFrom=2026-01-01");
                Assert.Equal(3, all.TotalCount);
                Assert.Equal("LE003", all.BusinessExpressList.Single().ExpressNo);
                // Status 3 combined with the keyword Sok leaves exactly one parcel, so Single()
                // would throw if the filter let a second row through.
                var waiting = host.Get<ExpressListResponse>("api/ExpressList?" + host.Query + "&PageIndex=1&PageSize=10&ExpressStatuId=3&KeyWord=Sok");
                Assert.Equal("Siem Reap", waiting.BusinessExpressList.Single().TargetWarehouseName);
                // A keyword that names LE004 is expected to yield ErrCode "2" instead of an empty
                // page, so an empty result is reported through the code.
                Assert.Equal("2", host.Get<ExpressListResponse>("api/ExpressList?" + host.Query + "&PageIndex=1&PageSize=10&ExpressStatuId=100&KeyWord=LE004").ErrCode);
            }
        }

        [Fact]
        public void GetBusinessExpressGivesTheBillItsItemsAndPhotos()
        {
            using (var host = Host())
            {
                // One call returns the parcel's header fields together with its item lines and
                // photos. The 12.5 is the sum of ExpressFee across all item lines, not the fee of
                // a single line.
                var bill = host.Post<ExpressModelResponse>("GetBusinessExpress", new { Id = E1 });
                Assert.Equal("KH0001", bill.CustomerCode);
                Assert.Equal("Sok", bill.ReceiverName);
                Assert.Equal(30m, bill.CodAmount);
                Assert.Equal(12.5m, bill.ListExpressPackageItemsModel.Sum(p => p.ExpressFee));
                Assert.Equal("volume.jpg", bill.ListExpressPic.Single().ImageUrl);
            }
        }

        [Fact]
        public void GetBusinessExpressOperLogListsTheTracesInOrder()
        {
            using (var host = Host())
            {
                var log = host.Post<ExpressLogModelResponse>("GetBusinessExpressOperLog", new { Id = E1 });
                // Compares the sequence of status ids with {1, 3}, so the log must come back in
                // that order with nothing in between.
                Assert.Equal(new byte[] { 1, 3 }, log.ExpressLoglist.Select(p => p.ExpressStatuId));
                Assert.Equal("Siem Reap", log.ExpressLoglist[0].TargetWarehouseName);
            }
        }

        [Fact]
        public void GetCustomerIdentityInfoesForExpressIdGivesTheCustomersCard()
        {
            using (var host = Host())
            {
                var card = host.Post<CustomerIdentityInfoesForExpressIdResponse>("GetCustomerIdentityInfoesForExpressId", new { Id = E1 });
                Assert.Equal("ID-1", card.IdentityNo);
                Assert.Equal("LE001", card.ExpressNo);
            }
        }

        [Fact]
        public void GetStockOutCheckInfoGivesTheNoteAndItsBoxes()
        {
            using (var host = Host())
            {
                // Looks up the seeded stock-out note by its id; the note is expected to hold
                // exactly one collect box.
                var note = host.Post<StockOutCheckInfoModelResponse>("GetStockOutCheckInfo", new { Id = "d0000000-0000-0000-0000-000000000001" });
                Assert.Equal("SN001", note.OrderNo);
                var box = note.StockOutCollectBoxesList.Single();
                Assert.Equal("CB001", box.CollectSerialNo);
                // The box carries the names of both its source warehouse (1) and its target
                // warehouse (2), and they are checked as a pair.
                Assert.Equal(new[] { "Phnom Penh", "Siem Reap" }, new[] { box.WarehouseName, box.TargetWarehouseName });
            }
        }

        [Fact]
        public void GetStockOutCollectBoxesGivesTheBoxAndItsParcels()
        {
            using (var host = Host())
            {
                var box = host.Post<StockOutCollectBoxesModelResponse>("GetStockOutCollectBoxes", new { Id = "b0000000-0000-0000-0000-000000000001" });
                Assert.Equal("CB001", box.CollectSerialNo);
                var parcel = box.BusinessExpressList.Single();
                Assert.Equal("LE001", parcel.ExpressNo);
                // Five fields are compared in one array, so a change to the join that fills any
                // one of them fails this line.
                Assert.Equal(new[] { "KH0001", "Phnom Penh", "Siem Reap", "Sok", "011111111" },
                    new[] { parcel.CustomerCode, parcel.WarehouseName, parcel.TargetWarehouseName, parcel.ReceiverName, parcel.ReceiverMobile });
            }
        }

        [Fact]
        public void StockOutCheckInfoListPagesTheNotes()
        {
            using (var host = Host())
            {
                // KeyWord=SN0 matches by prefix or substring, because the seeded note number is
                // SN001.
                var list = host.Get<StockOutCheckInfoListResponse>("api/StockOutCheckInfoList?" + host.Query + "&PageIndex=1&PageSize=10&KeyWord=SN0");
                Assert.Equal(1, list.TotalCount);
                Assert.Equal("Phnom Penh", list.StockOutCheckInfoList.Single().WarehouseName);
            }
        }

        [Fact]
        public void StockOutCollectBoxesListFiltersByStatus()
        {
            using (var host = Host())
            {
                var all = host.Get<StockOutCollectBoxesListResponse>("api/StockOutCollectBoxesList?" + host.Query + "&PageIndex=1&PageSize=10&WarehouseId=1&InStockStatusId=100");
                // Status 100 returns both boxes of warehouse 1, newest serial first (CB002 before
                // CB001). Status 0 below narrows the list to CB002 alone.
                Assert.Equal(new[] { "CB002", "CB001" }, all.StockOutCollectBoxesList.Select(p => p.CollectSerialNo));
                var open = host.Get<StockOutCollectBoxesListResponse>("api/StockOutCollectBoxesList?" + host.Query + "&PageIndex=1&PageSize=10&WarehouseId=1&InStockStatusId=0");
                Assert.Equal("CB002", open.StockOutCollectBoxesList.Single().CollectSerialNo);
            }
        }

        [Fact]
        public void ReleasePackageByMobileListsWhatIsOwed()
        {
            using (var host = Host())
            {
                // Looks up parcels by a mobile number that appears in no other test. The single
                // match is still owed 8, which is the same amount the payment hub test charges for
                // LE003.
                var found = host.Get<ReleasePackageByMobileResponse>("api/ReleasePackageByMobile?" + host.Query + "&PageIndex=1&PageSize=10&Mobile=012345678");
                Assert.Equal(1, found.Count);
                Assert.True(found.List.Single().IsNeedPay);
                Assert.Equal(8m, found.List.Single().NeedPayAmount);
            }
        }

        [Fact]
        public void GetBusinessExpressPriceQuotesTheRouteOrRefusesIt()
        {
            using (var host = Host())
            {
                // Weight 10 and volume 0.5 on the route 1→2 are quoted at 20. The reverse route
                // 2→1 has no price, so the endpoint refuses it with code 300.160.75 instead of
                // returning a zero quote.
                var price = host.Post<GetBusinessExpressPriceResponse>("GetBusinessExpressPrice", new { WarehouseId = 1, TargetWarehouseId = 2, Weight = 10, Volume = 0.5 });
                Assert.Equal(20m, price.FreightAmount);
                var none = host.Post<GetBusinessExpressPriceResponse>("GetBusinessExpressPrice", new { WarehouseId = 2, TargetWarehouseId = 1, Weight = 10, Volume = 0.5 });
                Assert.Equal("300.160.75", none.ErrCode);
            }
        }

        [Fact]
        public void GetLocalExpressPriceBillsByVolume()
        {
            using (var host = Host())
            {
                // With volume billing, each box of 50×40×30 cm is 0.06 m³, so 2 boxes make 0.12
                // m³. At a unit price of 100 that gives a freight of 12, and the weight is 2 × 3 =
                // 6.
                var price = host.Post<GetLocalExpressPriceResponse>("GetLocalExpressPrice", new { BillingMethod = 1, CustomerCode = "KH0001", PackageItem = new[] { new { PackageCount = 2, PackageLength = 50, PackageWidth = 40, PackageHeight = 30, Weight = 3, UnitPrice = 100 } } });
                Assert.Equal(12m, price.FreightAmount);
                Assert.Equal(0.12m, price.TotalVolume);
                Assert.Equal(6m, price.TotalWeight);
            }
        }

        [Fact]
        public void LocalExpressPriceRules()
        {
            using (var host = Host())
            {
                // With weight billing, the expected TotalWeight is 30, not 3 × 30. So in this
                // mode, Weight is taken as the line's total rather than the weight per piece.
                var byWeight = host.Post<GetLocalExpressPriceResponse>("GetLocalExpressPrice", new { BillingMethod = 2, PackageItem = new[] { new { PackageCount = 3, Weight = 30, Volume = 2.5, UnitPrice = 40 } } });
                Assert.Equal(100m, byWeight.FreightAmount);
                Assert.Equal(30m, byWeight.TotalWeight);
                // With count billing, freight is pieces × unit price: 3 × 15 = 45.
                var byCount = host.Post<GetLocalExpressPriceResponse>("GetLocalExpressPrice", new { BillingMethod = 3, PackageItem = new[] { new { PackageCount = 3, Weight = 30, Volume = 2.5, UnitPrice = 15 } } });
                Assert.Equal(45m, byCount.FreightAmount);
                // A zero unit price under count billing is refused with the message below, and the
                // same message also covers volume billing.
                var noPrice = host.Post<GetLocalExpressPriceResponse>("GetLocalExpressPrice", new { BillingMethod = 3, PackageItem = new[] { new { PackageCount = 3, Weight = 30, Volume = 2.5, UnitPrice = 0 } } });
                Assert.Equal("按件计费和按方计费必须填写单价！", noPrice.ErrMsg);
                // Charter billing (4) needs no package lines; the endpoint answers with a message
                // instead of a price.
                var charter = host.Post<GetLocalExpressPriceResponse>("GetLocalExpressPrice", new { BillingMethod = 4, PackageItem = new object[0] });
                Assert.Equal("包车不用计算运费！", charter.ErrMsg);
            }
        }

        [Fact]
        public void GetCustomerLocalExpressHistoryReceiveInfosGivesEachReceiverOnce()
        {
            using (var host = Host())
            {
                // The seed has repeated receivers for KH0001, yet each name must appear once,
                // ordered Chan before Sok.
                var history = host.Get<GetCustomerExpressHistoryResponse>("api/GetCustomerLocalExpressHistoryReceiveInfos?" + host.Query + "&CustomerCode=KH0001");
                Assert.Equal(new[] { "Chan", "Sok" }, history.DetailsList.Select(p => p.ReceiverName));
            }
        }

        [Fact]
        public void ExpressPrintDataGivesTheLabel()
        {
            using (var host = Host())
            {
                // Adds a second contact row to LE001 before the label is read, so the label's
                // receiver is expected to be Vanna, the inserted name, rather than the Sok from
                // the seed. The statement must run before the Get.
                TestHost.Execute("INSERT INTO Express2ContactInfoes (UniqueId, ExpressId, ReceiverName) VALUES ('00000000-0000-0000-0000-0000000000c1', @p0, 'Vanna')", E1);
                // Reads the label through an endpoint whose result type is a request class. A
                // PackageCount of 2 yields one split number per piece, numbered from 1: LE001-1
                // and LE001-2.
                var label = host.Get<ExpressPrintDataRequest>("api/ExpressPrintData?" + host.Query + "&ExpressNo=LE001");
                Assert.Equal("Vanna", label.ReceiverName);
                Assert.Equal("Siem Reap", label.TargetWarehouseName);
                Assert.Equal(2, label.PackageCount);
                Assert.Equal(new[] { "LE001-1", "LE001-2" }, label.SplitNoList);
            }
        }

        [Fact]
        public void ExpressPaymentHubGetsAnUnpaidOrderForWhatIsOwed()
        {
            // Starts the Python payment stub with the argument 0, and redirects its output so the
            // test can read the address the stub announces.
            var hub = Process.Start(new ProcessStartInfo("python3", Path.Combine(TestHost.Root, "stubs", "paymenthub.py") + " 0") { RedirectStandardOutput = true, UseShellExecute = false });
            try
            {
                // The first line the stub writes is used as the base address of the static
                // DefaultApiClient, which affects every client in the process until it is reset in
                // finally.
                DefaultApiClient.WmsApiUrl = hub.StandardOutput.ReadLine();
                using (var host = Host())
                {
                    // LE003 still owes 8, so an unpaid order for 8 is created. Its QR string
                    // starts with KHQR, then the audit number of the same response, then the
                    // parcel number.
                    var payment = host.Get<ExpressPaymentResponse>("api/ExpressPaymentHub?" + host.Query + "&ExpressId=" + E3 + "&NotifyUrl=http://shop/notify");
                    Assert.Equal(8m, payment.RechargeAmount);
                    Assert.StartsWith("KHQR|" + payment.AduitNo + "|LE003", payment.QRString);
                    // E1 gives error 500 here. This second call also omits NotifyUrl.
                    Assert.Equal("500", host.Get<ExpressPaymentResponse>("api/ExpressPaymentHub?" + host.Query + "&ExpressId=" + E1).ErrCode);
                }
            }
            finally
            {
                // Resetting the static address and killing the stub run even when an assertion
                // fails. Without this, other tests would keep calling a dead stub.
                DefaultApiClient.WmsApiUrl = null;
                hub.Kill();
            }
        }

        private static object Column(string column, string expressNo)
        {
            return TestHost.Scalar("SELECT " + column + " FROM BusinessExpresses WHERE ExpressNo = @p0", expressNo);
        }

        [Fact]
        public void ExpressConfirmBillsTheParcelByCountAndQueuesItsQuote()
        {
            using (var host = Host())
            using (var connection = new ConnectionFactory { HostName = "127.0.0.1" }.CreateConnection())
            using (var channel = connection.CreateModel())
            {
                const string queue = "DeliverOrder.UpdateOrderOfPaymentStatus250519";
                // Declares the queue as durable and then purges it, so BasicGet below reads the
                // message this confirm produced and not one left over from an earlier run.
                channel.QueueDeclare(queue, true, false, false, null);
                channel.QueuePurge(queue);
                // Three setup steps must come before the confirm. LE002 gets source 2, a package
                // fee rate of 0.02 is seeded, and a dictionary entry of type 154 is added with
                // index 1 and the name the quote's item dictionary is keyed by. The expected fee
                // credit of 2 equals 0.02 × the goods amount of 100.
                TestHost.Execute("UPDATE BusinessExpresses SET SourceId = 2 WHERE ExpressNo = 'LE002'; INSERT INTO TransportPackageFeeRates VALUES (1, 0.02);"
                    + "INSERT INTO Base_Dictionary (UniqueId, Type, DataIndex, Value, CnName) VALUES ('ba000000-0000-0000-0000-000000000001', 154, 1, 1, '包裹')");
                // The parcel is billed by count with 2 pieces at 5 each, so the freight is 10. The
                // 2 pieces also produce split numbers up to LE002-2.
                var result = host.Post<NullResponse>("ExpressConfirm", new { ExpressId = "e0000000-0000-0000-0000-000000000002", TargetWarehouseId = 3, ExpressTypeId = 1, PayTypeId = 1, CurrencyCode = "USD", GoodAmount = 100, BillingMethod = 3, ExpressPackageItemsInput = new[] { new { PackageCount = 2, Weight = 10, Volume = 0.5, UnitPrice = 5 } }, Receiver, Sender });
                Assert.Equal("200", result.ErrCode);
                Assert.Equal(10m, Convert.ToDecimal(Column("FreightAmount", "LE002")));
                Assert.Equal(2m, Convert.ToDecimal(TestHost.Scalar("SELECT Credit FROM PackageItem2FinanceDetails WHERE PackageNo = 'LE002' AND FeeItem = 17")));
                Assert.Equal("LE002-2", TestHost.Scalar("SELECT MAX(SplitNo) FROM BusinessExpressSplitNoes WHERE ExpressId = 'e0000000-0000-0000-0000-000000000002'"));
                // BasicGet with autoAck true removes the message from the queue. The body is UTF-8
                // JSON of the quote event for LE002, and its item count 2 is keyed by the
                // dictionary name seeded above.
                var quote = JsonConvert.DeserializeObject<FlashDeliveryStatusNodeEto>(Encoding.UTF8.GetString(channel.BasicGet(queue, true).Body.ToArray()));
                Assert.Equal("LE002", quote.FlashDeliveryNO);
                Assert.Equal(2, quote.StatusNodeValue.ProductInfoItemDic["包裹"]);

                // A free flash parcel confirmed in another currency: its tariff is rounded to riel
                // and booked in riel, and it is stored as paid.
                TestHost.Execute("UPDATE BusinessExpresses SET SourceId = 2, ExpressStatuId = 4 WHERE ExpressNo = 'LE001'");
                // Unit price 0 is accepted here because this confirm bills by volume. The KHR fee
                // on goods of 1234 at 0.02 would be 24.68, and it is expected to be booked as 25.
                var free = host.Post<NullResponse>("ExpressConfirm", new { ExpressId = E1, TargetWarehouseId = 2, ExpressTypeId = 1, PayTypeId = 1, CurrencyCode = "KHR", GoodAmount = 1234, BillingMethod = 1, ExpressPackageItemsInput = new[] { new { PackageCount = 1, PackageLength = 50, PackageWidth = 40, PackageHeight = 30, Weight = 3, UnitPrice = 0 } }, Receiver, Sender });
                Assert.Equal("200", free.ErrCode);
                Assert.Equal(25m, Convert.ToDecimal(TestHost.Scalar("SELECT Credit FROM PackageItem2FinanceDetails WHERE PackageNo = 'LE001' AND FeeItem = 17")));
                Assert.Equal("KHR", TestHost.Scalar("SELECT CurrencyCode FROM PackageItem2FinanceDetails WHERE PackageNo = 'LE001' AND FeeItem = 17"));
                // The parcel starts at status 4 and ends at status 6, with payer name "sys", after
                // the confirm.
                Assert.Equal(6, Convert.ToInt32(Column("ExpressStatuId", "LE001")));
                Assert.Equal("sys", Column("PayByName", "LE001"));
            }
        }

        [Fact]
        public void ExpressHelpOrderCreatesACharterParcel()
        {
            using (var host = Host())
            {
                // A charter parcel is created without package lines. The given freight of 30 is
                // stored on the parcel and also credited under fee item 4.
                var result = host.Post<NullResponse>("ExpressHelpOrder", new { CustomerCode = "KH0001", WarehouseId = 1, TargetWarehouseId = 2, PayTypeId = 1, BillingMethod = 4, FreightAmount = 30, Receiver, Sender });
                Assert.Equal("200", result.ErrCode);
                // The new parcel number is not returned, so the test finds it by the CN001 prefix
                // and then reuses it in the Column and Scalar lookups.
                var expressNo = (string)TestHost.Scalar("SELECT ExpressNo FROM BusinessExpresses WHERE ExpressNo LIKE 'CN001%'");
                Assert.Equal(30m, Convert.ToDecimal(Column("FreightAmount", expressNo)));
                Assert.Equal(30m, Convert.ToDecimal(TestHost.Scalar("SELECT Credit FROM PackageItem2FinanceDetails WHERE PackageNo = @p0 AND FeeItem = 4", expressNo)));
            }
        }

        [Fact]
        public void ExpressCofirmSizeMeasuresTheBox()
        {
            using (var host = Host())
            {
                // The box is identified by the id passed as ExpressId. Its measures of 50×40×30 cm
                // give a stored volume of 0.06 m³, and OkStaus 0 marks success.
                var result = host.Post<OperResultValueResponse>("ExpressCofirmSize", new { ExpressId = "b0000000-0000-0000-0000-000000000002", BoxLength = 50, BoxWidth = 40, BoxHeight = 30, TotalWeight = 12 });
                Assert.Equal(0, result.OkStaus);
                Assert.Equal(0.06m, Convert.ToDecimal(TestHost.Scalar("SELECT TotalVolume FROM StockOutCollectBoxes WHERE CollectSerialNo = 'CB002'")));
            }
        }

        [Fact]
        public void ExpressNoConfirmFindsTheParcel()
        {
            using (var host = Host())
            {
                // Looking up a known parcel returns its current status, 4, together with OkStaus
                // 0.
                var result = host.Post<OperResultValueResponse>("ExpressNoConfirm", new { ExpressNo = "LE002" });
                Assert.Equal(0, result.OkStaus);
                Assert.Equal(4, result.ExpressStatuId);
            }
        }

        [Fact]
        public void StockOutCollectBoxesConfirmBoxesTheParcel()
        {
            using (var host = Host())
            {
                // Putting LE002 into box CB002 moves the parcel to status 5. The box's total
                // weight then becomes 2.
                var result = host.Post<OperResultValueResponse>("StockOutCollectBoxesConfirm", new { Id = "b0000000-0000-0000-0000-000000000002", ExpressNo = "LE002", TargetWarehouseId = 3 });
                Assert.Equal(5, result.ExpressStatuId);
                Assert.Equal(2m, Convert.ToDecimal(TestHost.Scalar("SELECT TotalWeight FROM StockOutCollectBoxes WHERE CollectSerialNo = 'CB002'")));
            }
        }

        [Fact]
        public void StockOutCheckInfoConfirmPutsTheBoxOnANewNote()
        {
            using (var host = Host())
            {
                // Guid.Empty as Id asks for a new note. The query then follows the box to its note
                // through both the order number and the note id, and expects the note to count one
                // box.
                var result = host.Post<OperResultValueResponse>("StockOutCheckInfoConfirm", new { Id = Guid.Empty, CollectSerialNo = "CB002", TargetWarehouseId = 3 });
                Assert.Equal(0, result.OkStaus);
                Assert.Equal(1, Convert.ToInt32(TestHost.Scalar("SELECT n.TotalPcs FROM StockOutCheckInfoes n JOIN StockOutCollectBoxes x ON x.CTWOrderNo = n.OrderNo AND x.CheckUniqueId = n.UniqueId WHERE x.CollectSerialNo = 'CB002'")));
            }
        }

        [Fact]
        public void PackageSignatureConfirmGivesPickupCodesAndNotices()
        {
            using (var host = Host())
            {
                // Signing box CB001 at warehouse 1 for target 2 gives LE001 a six-character pickup
                // code and records a pickup notice for E1 in NotifyService.Sent.
                var result = host.Post<OperResultValueResponse>("PackageSignatureConfirm", new { CollectSerialNo = "CB001", WarehouseId = 1, TargetWarehouseId = 2 });
                Assert.Equal(0, result.OkStaus);
                Assert.Equal(6, ((string)Column("PickupCode", "LE001")).Length);
                Assert.Contains("WarehouseLocalPackageIsGeneratedForPickup to 10 for e0000000-0000-0000-0000-000000000001", NotifyService.Sent);
            }
        }

        [Fact]
        public void PieceLabelConfimLabelsTheParcelAndNotifies()
        {
            using (var host = Host())
            {
                // Labelling LE004 moves it to status 16 and records the same kind of pickup
                // notice, this time for LE004's id.
                var result = host.Post<OperResultValueResponse>("PieceLabelConfim", new { ExpressNo = "LE004", WarehouseId = 3, TargetWarehouseId = 2 });
                Assert.Equal(16, result.ExpressStatuId);
                Assert.Contains("WarehouseLocalPackageIsGeneratedForPickup to 10 for e0000000-0000-0000-0000-000000000004", NotifyService.Sent);
            }
        }

        [Fact]
        public void ExpressDeliveryHandsOverForThePickupCode()
        {
            using (var host = Host())
            {
                // Fixes LE003's pickup code so the verification code below matches it.
                TestHost.Execute("UPDATE BusinessExpresses SET PickupCode = '123456' WHERE ExpressNo = 'LE003'");
                // The same request without signing is refused with 403, and only the signed call
                // that follows hands the parcel over. The status 20 is checked both in the
                // response and in the table.
                Assert.Equal("403", host.PostUnsigned<OperResultValueResponse>("ExpressDelivery", new { ExpressNo = "LE003", WarehouseId = 2, VerificationCode = "123456", VerificationType = 1 }).ErrCode);
                var result = host.Post<OperResultValueResponse>("ExpressDelivery", new { ExpressNo = "LE003", WarehouseId = 2, VerificationCode = "123456", VerificationType = 1 });
                Assert.Equal(20, result.ExpressStatuId);
                Assert.Equal(20, Convert.ToInt32(Column("ExpressStatuId", "LE003")));
            }
        }

        [Fact]
        public void ReleasePackageReleasesAPaidMallParcel()
        {
            using (var host = Host())
            {
                // Turns LE003 into a paid mall parcel with a shop package row, both of which must
                // exist before ReleasePackage is called.
                TestHost.Execute("UPDATE BusinessExpresses SET SourceId = 3, PayOn = '2026-01-08 09:00:00' WHERE ExpressNo = 'LE003';"
                    + "INSERT INTO ShopPackages (Id, ExpressNo, CreatedOn) VALUES ('5a000000-0000-0000-0000-000000000003', 'LE003', '2026-01-07 09:00:00')");
                // Success here leaves ErrCode null rather than "200". The parcel goes to status 25
                // and its shop package to charge state 2.
                var result = host.Post<NullResponse>("ReleasePackage", new { ExpressIds = new[] { E3 } });
                Assert.Null(result.ErrCode);
                Assert.Equal(25, Convert.ToInt32(Column("ExpressStatuId", "LE003")));
                Assert.Equal(2, Convert.ToInt32(TestHost.Scalar("SELECT ChargeStateId FROM ShopPackages WHERE ExpressNo = 'LE003'")));
            }
        }

        [Fact]
        public void OperationsRefuseUnknownWrongAndRepeated()
        {
            using (var host = Host())
            {
                // Each refusal has its own code: an unknown parcel number, a parcel that does not
                // fit this box step, a box that does not fit this note step, and a wrong pickup
                // code.
                Assert.Equal("400.20.15", host.Post<OperResultValueResponse>("ExpressNoConfirm", new { ExpressNo = "LE999" }).ErrCode);
                Assert.Equal("400.20.52", host.Post<OperResultValueResponse>("StockOutCollectBoxesConfirm", new { ExpressNo = "LE004", TargetWarehouseId = 2 }).ErrCode);
                Assert.Equal("400.20.53", host.Post<OperResultValueResponse>("StockOutCheckInfoConfirm", new { CollectSerialNo = "CB001", TargetWarehouseId = 2 }).ErrCode);
                Assert.Equal("400.20.55", host.Post<OperResultValueResponse>("ExpressDelivery", new { ExpressNo = "LE003", VerificationCode = "1" }).ErrCode);
                // The first signature is not checked, because it only sets up the state. Signing
                // the same box again is refused with 400.20.53.
                host.Post<OperResultValueResponse>("PackageSignatureConfirm", new { CollectSerialNo = "CB001", WarehouseId = 1, TargetWarehouseId = 2 });
                Assert.Equal("400.20.53", host.Post<OperResultValueResponse>("PackageSignatureConfirm", new { CollectSerialNo = "CB001", WarehouseId = 1, TargetWarehouseId = 2 }).ErrCode);
            }
        }
    }
}
