/*
 * Exercises the transfer-card workflow endpoints through the in-memory host. It covers listing and
 * paging cards, scanning boxes onto a card, the detail, logistic, merge and removal views, signing
 * boxes in at a storage area, merging sign records, creating cards with a fee message, and the
 * exception and release status changes. Helpers seed the tables the endpoints read: Host signs in
 * and adds warehouses 6 and 9, Card adds a transfer card from warehouse 6, Link ties a card to a
 * collected item, and CollectBox adds a collect box with its sign record. Tests then call the
 * endpoint signed, by POST body or GET query, and check either the reply or the rows left behind.
 * The card-creation test also needs a RabbitMQ broker on the local machine.
 */
using System;
using System.Net.Http;
using System.Text;
using Mellatec;
using Mellatec.Api;
using Mellatec.Api.Eto;
using Mellatec.Api.Response.Admin;
using Mellatec.Api.Response.Admin.Transfer;
using Mellatec.Data.SqlClient;
using Newtonsoft.Json;
using RabbitMQ.Client;
using Xunit;

namespace PelbeRex.AdminApi.Tests
{
    public class TransferTests
    {
        /// <summary>
        /// Warehouse 6 is the source that Card and CollectBox use; warehouse 9 is the usual target,
        /// and its name and coordinates are what the detail replies show.
        /// </summary>
        private static TestHost Host(params int[] rights)
        {
            var host = new TestHost().SignIn(rights);
            TestHost.Execute("INSERT INTO Warehouses (WarehouseId, WarehouseName, WarehouseEnName, Tel, Address, LatSize, LngSize) VALUES (6, '金边仓', 'Phnom Penh', '012', '金边路1号', 11.55, 104.92), (9, '暹粒仓', 'Siem Reap', '063', '暹粒路2号', 13.36, 103.86)");
            return host;
        }

        /// <summary>
        /// Adds a card leaving warehouse 6, storage 1, with card type 5. createdById defaults to 1,
        /// the user SignIn creates, so a card with another id belongs to someone else; statuId sets
        /// its starting status.
        /// </summary>
        private static Guid Card(string serialNo, int target, long createdById = 1, int statuId = 0)
        {
            var id = Guid.NewGuid();
            TestHost.Execute("INSERT INTO AbroadStockOutCardRecords (UniqueId, SerialNo, WarehouseId, StorageId, TargetWarehouseId, CardTypeId, StatuId, CreatedOn, CreatedById, CreatedByName) VALUES (@p0, @p1, 6, 1, @p2, 5, @p3, @p4, @p5, 'Admin')",
                id, serialNo, target, statuId, DateTime.Now, createdById);
            return id;
        }

        /// <summary>
        /// Ties a card to a collected item by the item's GUID. typeId picks the kind of number, and
        /// deleted = 1 marks the link as removed. Every link carries the same remove reason and
        /// Admin as its creator.
        /// </summary>
        private static Guid Link(Guid card, Guid collect, int typeId, int deleted = 0, string businessNo = null)
        {
            var id = Guid.NewGuid();
            TestHost.Execute("INSERT INTO StockOutCollect2AbroadCardRecords (UniqueId, RecordId, CollectUniqueId, TypeId, BusinessNo, DeletionStateCode, RemoveReason, CreatedOn, CreatedById, CreatedByName, ModifiedOn, ModifiedByName) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, '错扫', @p6, 1, 'Admin', @p6, 'Admin')",
                id, card, collect, typeId, businessNo, deleted, DateTime.Now);
            return id;
        }

        /// <summary>
        /// Adds a collect box from warehouse 6 toward the given target, together with its sign
        /// record. The record's BusinessOrderNo is the box number and its BusinessUniqueId the box
        /// id. It starts at status 0, business kind 1 and car type 5, in sign storage 1.
        /// </summary>
        private static Guid CollectBox(string serialNo, int target)
        {
            var id = Guid.NewGuid();
            TestHost.Execute("INSERT INTO StockOutCollectBoxes (UniqueId, CollectSerialNo, WarehouseId, TargetWarehouseId, CreatedOn) VALUES (@p0, @p1, 6, @p2, @p3)", id, serialNo, target, DateTime.Now);
            TestHost.Execute("INSERT INTO TransferSignRecords (UniqueId, SignWarehouseId, SignStorageId, TargetWarehouseId, BusinessOrderNo, BusinessUniqueId, BusinessEnumValue, StatusEnumValue, CarTypeEnumValue, CreatedOn, CreatedById, CreatedByName) VALUES (@p0, 6, 1, @p1, @p2, @p3, 1, 0, 5, @p4, 1, 'Admin')",
                Guid.NewGuid(), target, serialNo, id, DateTime.Now);
            return id;
        }

        /// <summary>
        /// Appends the given fields after the signing query, with apiName sent as a fixed value.
        /// </summary>
        private static string Query(TestHost host, string fields)
        {
            return host.Query + "&apiName=x&" + fields;
        }

        [Fact]
        public void TransferOfQueryListFiltersAndPagesTheUsersCards()
        {
            using (var host = Host(43))
            {
                // Only Z1 and Z2 match: Z3 heads for warehouse 6 and Z4 belongs to user 2.
                Card("Z1", 9);
                Card("Z2", 9);
                Card("Z3", 6);
                Card("Z4", 9, createdById: 2);
                // With one card per page, page 2 holding Z1 means Z2 came first on page 1. Count
                // gives the total of 2, not the page size.
                var page = host.Post<TransferOfQueryListResponse>("TransferOfQueryList", new { TargetWarehouseId = 9, PageIndex = 2, PageSize = 1 });
                Assert.Null(page.ErrCode);
                Assert.Equal(2, page.Count);
                Assert.Equal("Z1", Assert.Single(page.DetailsList).TransferNo);
                Assert.Equal("暹粒仓", page.DetailsList[0].TargetWarehouseName);
                // The status list begins with an all entry ahead of the real statuses.
                Assert.Equal("全部", page.StatusList[0].DisplayName);
                Assert.Equal(3, page.DateTypeList.Count);
            }
        }

        [Fact]
        public void TransferOfQueryListRefusesAUserWithoutItsRight()
        {
            // The user holds right 44 alone, not 43, and the list is refused with this code.
            using (var host = Host(44))
            {
                var refused = host.Post<TransferOfQueryListResponse>("TransferOfQueryList", new { });
                Assert.Equal("300.152.17", refused.ErrCode);
            }
        }

        [Fact]
        public void TransferOfMoveWarehouseScansABoxOntoATransferCard()
        {
            using (var host = Host(44))
            {
                var card = Card("Z1", 9);
                var box = CollectBox("C1", 9);
                // Type 5 looks the number up among collect boxes; C1 targets warehouse 9, like the
                // card.
                var scanned = host.Post<TransferOfMoveWarehouseResponse>("TransferOfMoveWarehouse", new { TransferType = 5, BusinessNo = "C1", RecordUniqueId = card });
                Assert.Null(scanned.ErrCode);
                Assert.Equal(1L, TestHost.Scalar("SELECT COUNT(*) FROM StockOutCollect2AbroadCardRecords WHERE RecordId = @p0 AND CollectUniqueId = @p1", card, box));
                // Scanning moves the box's sign record from status 0 to 1. Convert.ToInt32 is
                // needed because SQLite returns integers as long.
                Assert.Equal(1, Convert.ToInt32(TestHost.Scalar("SELECT StatusEnumValue FROM TransferSignRecords")));
                var loose = Guid.NewGuid();
                // A loose box B1 with its own sign record of business kind 3, showing that a
                // type-5 scan also finds a number that is not a collect box.
                TestHost.Execute("INSERT INTO StockOutBoxes (BoxId, UniqueId, BoxSerialNo, WarehouseId) VALUES (1, @p0, 'B1', 9)", loose);
                TestHost.Execute("INSERT INTO TransferSignRecords (UniqueId, SignWarehouseId, TargetWarehouseId, BusinessOrderNo, BusinessUniqueId, BusinessEnumValue, StatusEnumValue, CarTypeEnumValue, CreatedOn, CreatedById) VALUES (@p0, 6, 9, 'B1', @p1, 3, 0, 5, @p2, 1)", Guid.NewGuid(), loose, DateTime.Now);
                Assert.Null(host.Post<MellatecResponse>("TransferOfMoveWarehouse", new { TransferType = 5, BusinessNo = "B1", RecordUniqueId = card }).ErrCode);
                // The new link's CollectUniqueId is the loose box's id.
                Assert.Equal(1L, TestHost.Scalar("SELECT COUNT(*) FROM StockOutCollect2AbroadCardRecords WHERE RecordId = @p0 AND CollectUniqueId = @p1", card, loose));
            }
        }

        [Fact]
        public void TransferOfMoveWarehouseRefusesUnknownDuplicateAndWrongTargetNumbers()
        {
            using (var host = Host(44))
            {
                var card = Card("Z1", 9);
                CollectBox("C1", 9);
                CollectBox("C2", 6);
                Func<object, MellatecResponse> scan = body => host.Post<MellatecResponse>("TransferOfMoveWarehouse", body);
                Assert.Null(scan(new { TransferType = 5, BusinessNo = "C1", RecordUniqueId = card }).ErrCode);
                // A second scan of C1 onto the same card is refused.
                Assert.Equal("已存在,请勿重复扫描", scan(new { TransferType = 5, BusinessNo = "C1", RecordUniqueId = card }).ErrMsg);
                // C2 heads for warehouse 6 while the card heads for 9.
                Assert.Equal("目标仓不一致，无法操作", scan(new { TransferType = 5, BusinessNo = "C2", RecordUniqueId = card }).ErrMsg);
                // A number found nowhere is checked by error code rather than by message.
                Assert.Equal("100.245.23", scan(new { TransferType = 5, BusinessNo = "NONE", RecordUniqueId = card }).ErrCode);
                // Type 7 is refused as a transfer type.
                Assert.Equal("请选择正确的中转类型", scan(new { TransferType = 7, BusinessNo = "C1", RecordUniqueId = card }).ErrMsg);
                var bagOut = Card("Z2", 9);
                // The second card is switched to card type 10 so that it can be scanned with
                // transfer type 10.
                TestHost.Execute("UPDATE AbroadStockOutCardRecords SET CardTypeId = 10 WHERE UniqueId = @p0", bagOut);
                // With type 10 and nothing linked to the card yet, this message comes back.
                Assert.Equal("未找到记录", scan(new { TransferType = 10, BusinessNo = "T1", RecordUniqueId = bagOut }).ErrMsg);
                var collect = Guid.NewGuid();
                // Once the card is linked to a collect item, that item has a sign record with car
                // type 10, and an order numbered T1 exists, the same scan answers with a different
                // message.
                Link(bagOut, collect, 1);
                TestHost.Execute("INSERT INTO TransferSignRecords (UniqueId, SignWarehouseId, SignStorageId, TargetWarehouseId, TargetStorageId, BusinessOrderNo, BusinessUniqueId, BusinessEnumValue, StatusEnumValue, CarTypeEnumValue, CreatedOn, CreatedById) VALUES (@p0, 6, 1, 9, 2, 'C3', @p1, 1, 1, 10, @p2, 1)", Guid.NewGuid(), collect, DateTime.Now);
                TestHost.Execute("INSERT INTO TransnationalExpressOrders (TransnationalId, UniqueId, OrderNo, CreatedOn, WarehouseId, TargetWarehouseId) VALUES (1, @p0, 'T1', @p1, 6, 9)", Guid.NewGuid(), DateTime.Now);
                Assert.Equal("未找到物流件信息", scan(new { TransferType = 10, BusinessNo = "T1", RecordUniqueId = bagOut }).ErrMsg);
            }
        }

        [Fact]
        public void TransferOfMoveWarehouseListsTheNumbersOnACard()
        {
            using (var host = Host(44))
            {
                var card = Card("Z1", 9);
                Link(card, CollectBox("C1", 9), 1);
                Link(card, CollectBox("C2", 9), 1);
                // With a page size of 1, Count reports both links while DetailsList holds one. The
                // type name follows link type 1.
                var detail = host.Get<TransferOfMoveWarehouseResponse>("api/TransferOfMoveWarehouse?" + Query(host, "PageSize=1&PageIndex=1&RecordUniqueId=" + card));
                Assert.Equal("Z1", detail.SerialNo);
                Assert.Equal(2, detail.Count);
                Assert.Equal("集包号", Assert.Single(detail.DetailsList).BusinessTypeName);
            }
        }

        [Fact]
        public void TransferOfDetailShowsTheLoadedCardWithPhotosAndTarget()
        {
            using (var host = Host(45))
            {
                var card = Card("Z1", 9);
                Link(card, CollectBox("C1", 9), 1);
                var detailId = Guid.NewGuid();
                // The load-car detail row points at the card through BusinessUniqueId; the request
                // passes the detail row's own id, not the card id.
                TestHost.Execute("INSERT INTO AbroadTransferLoadCarDetails (UniqueId, RecordUniqueId, BusinessUniqueId, CreatedOn, CreatedById) VALUES (@p0, @p1, @p2, @p3, 1)", detailId, Guid.NewGuid(), card, DateTime.Now);
                // The photo is stored against the card id.
                TestHost.Execute("INSERT INTO AbroadTransferReleaseImages (UniqueId, BusinessUniqueId, ImageUrl) VALUES (@p0, @p1, 'http://img/1.jpg')", Guid.NewGuid(), card);
                var detail = host.Get<TransferOfDetailResponse>("api/TransferOfDetail?" + Query(host, "PageSize=10&PageIndex=1&RecordUniqueId=" + detailId));
                Assert.Equal("Z1", detail.SerialNo);
                Assert.Equal("C1", Assert.Single(detail.DetailsList).BusinessNo);
                Assert.Equal("http://img/1.jpg", Assert.Single(detail.PictureUrlList));
                // WarehouseSites describes target warehouse 9: its name appears as Contacts and
                // its latitude as LatSize.
                Assert.Equal("暹粒仓", detail.WarehouseSites.Contacts);
                Assert.Equal(13.36m, detail.WarehouseSites.LatSize);
            }
        }

        [Fact]
        public void TransferOfLogisticDetailMarksTheLoadedPrintedBoxes()
        {
            using (var host = Host())
            {
                var loaded = Guid.NewGuid();
                var removed = Guid.NewGuid();
                // All three print-box rows share box B01, and the request's DetailUniqueId begins
                // with that box number.
                TestHost.Execute("INSERT INTO StockInOrderPrintBoxDetails (UniqueId, BoxSerialNo, PringBoxNo, PrintCollectNo) VALUES (@p0, 'B01', 'W1', 'L1'), (@p1, 'B01', 'W2', 'L2'), (@p2, 'B01', 'W3', 'L3')", loaded, Guid.NewGuid(), removed);
                // Only the first row gets a live type-2 link. The third row's link is marked
                // deleted, so that row still counts as not loaded.
                Link(Card("Z1", 9), loaded, 2);
                Link(Card("Z2", 9), removed, 2, 1);
                var detail = host.Get<TransferOfLogisticDetailResponse>("api/TransferOfLogisticDetail?" + Query(host, "PageSize=10&PageIndex=1&DetailUniqueId=B01_1"));
                // Count covers all three rows of the box, loaded or not.
                Assert.Equal(3, detail.Count);
                Assert.Equal("已装车", detail.DetailsList.Find(m => m.UniqueId == loaded).IsLoadCar);
                Assert.All(detail.DetailsList.FindAll(m => m.UniqueId != loaded), m => Assert.Equal("未装车", m.IsLoadCar));
            }
        }

        [Fact]
        public void TransferOfMergeDetailListsTheMergedRecords()
        {
            using (var host = Host())
            {
                // The bundle GUID is both the collect id of a type-16 link and the
                // MergeParentUniqueId of two sign records.
                var bundle = Guid.NewGuid();
                var link = Link(Card("Z1", 9), bundle, 16);
                TestHost.Execute("INSERT INTO TransferSignRecords (UniqueId, SignWarehouseId, TargetWarehouseId, BusinessOrderNo, BusinessUniqueId, BusinessEnumValue, StatusEnumValue, MergeParentUniqueId, CreatedOn, CreatedById, CreatedByName) VALUES (@p0, 6, 9, 'C1', @p1, 1, 1, @p2, @p3, 1, 'Admin'), (@p4, 6, 9, 'C2', @p5, 1, 1, @p2, @p3, 1, 'Admin')",
                    Guid.NewGuid(), Guid.NewGuid(), bundle, DateTime.Now, Guid.NewGuid(), Guid.NewGuid());
                // The request names the link's id. The reply lists the two records merged under
                // its bundle, with names taken from sign warehouse 6.
                var detail = host.Get<TransferOfMergeDetailResponse>("api/TransferOfMergeDetail?" + Query(host, "PageSize=10&PageIndex=1&DetailUniqueId=" + link));
                Assert.Equal(2, detail.Count);
                Assert.Equal("金边仓", detail.DetailsList[0].WareHouseName);
                Assert.Equal("集包号", detail.DetailsList[0].BusinessTypeName);
            }
        }

        [Fact]
        public void TransferOfDetailRemoveListsTheRemovedNumbers()
        {
            using (var host = Host())
            {
                var card = Card("Z1", 9);
                // Three type-3 links: one removed with number X1, one removed without a number,
                // and one live with X2. Only X1 is expected.
                Link(card, Guid.NewGuid(), 3, 1, "X1");
                Link(card, Guid.NewGuid(), 3, 1);
                Link(card, Guid.NewGuid(), 3, 0, "X2");
                var removed = host.Get<TransferOfDetailRemoveListResponse>("api/TransferOfDetailRemove?" + Query(host, "PageSize=10&PageIndex=1"));
                Assert.Equal(1, removed.Count);
                Assert.Equal("X1", removed.DetailsList[0].BusinessNo);
                Assert.Equal("物流箱号", removed.DetailsList[0].BusinessTypeName);
                // The reason is the one Link writes on every row.
                Assert.Equal("错扫", removed.DetailsList[0].RemoveReason);
            }
        }
        /// <summary>
        /// Adds a collect box toward warehouse 9 and returns the id of the sign record CollectBox
        /// made for it.
        /// </summary>
        private static Guid SignRecord(string businessNo)
        {
            CollectBox(businessNo, 9);
            return (Guid)TestHost.Scalar("SELECT UniqueId FROM TransferSignRecords WHERE BusinessOrderNo = @p0", businessNo);
        }

        [Fact]
        public void TransferOfSendGoodSignsAReceivedBoxInAtAStorageArea()
        {
            using (var host = Host())
            {
                // Storage 1 sits in warehouse 9 with ability 6; storage 2 sits in warehouse 6 with
                // ability 10.
                TestHost.Execute("INSERT INTO Storages (StorageId, WarehouseId, StorageCode) VALUES (1, 9, 'A-01'), (2, 6, 'B-01')");
                TestHost.Execute("INSERT INTO StoragesMapAbilities (UniqueId, StorageId, StorageAbilityEnumValue) VALUES (@p0, 1, 6), (@p1, 2, 10)", Guid.NewGuid(), Guid.NewGuid());
                var box = Guid.NewGuid();
                // Box C1 is already at warehouse 9 with a receive record, and it has no sign
                // record yet.
                TestHost.Execute("INSERT INTO StockOutCollectBoxes (UniqueId, CollectSerialNo, WarehouseId, TargetWarehouseId, CreatedOn) VALUES (@p0, 'C1', 9, 9, @p1)", box, DateTime.Now);
                TestHost.Execute("INSERT INTO StockOutCollect2ReceiveRecords (UniqueId, CollectUniqueId, RecordId) VALUES (@p0, @p1, @p2)", Guid.NewGuid(), box, Guid.NewGuid());
                Func<MellatecResponse> sign = () => host.Post<MellatecResponse>("TransferOfSendGood", new { BusinessNo = "C1", StorageId = 1, IsShare = true });
                Assert.Null(sign().ErrCode);
                // Signing the same number twice is refused.
                Assert.Equal("C1已存在,请勿重复扫描", sign().ErrMsg);
                // The new record points at storage 2 in warehouse 6 rather than at the box's own
                // target 9, with car type 5 and IsShare stored as 1. BusinessUniqueId is compared
                // with the text form of the GUID.
                Assert.Equal("6|2|5|1", TestHost.Scalar("SELECT TargetWarehouseId || '|' || TargetStorageId || '|' || CarTypeEnumValue || '|' || IsShare FROM TransferSignRecords WHERE BusinessUniqueId = @p0", box.ToString()));
            }
        }

        [Fact]
        public void TransferOfSendGoodListsTheUsersWaitingRecords()
        {
            using (var host = Host())
            {
                // Both records get sign storage 1 from CollectBox; handing C2 to user 2 leaves one
                // record for the signed-in user.
                SignRecord("C1");
                SignRecord("C2");
                TestHost.Execute("UPDATE TransferSignRecords SET CreatedById = 2 WHERE BusinessOrderNo = 'C2'");
                var list = host.Get<TransferOfSendGoodResponse>("api/TransferOfSendGood?" + Query(host, "PageSize=10&PageIndex=1&storageId=1&IsShare=false"));
                Assert.Equal(1, list.Count);
                Assert.Equal("暹粒仓", Assert.Single(list.DetailsList).TargetWarehouseName);
                // The type name follows business kind 1, which CollectBox sets.
                Assert.Equal("中转移库", list.DetailsList[0].TransferTypeName);
            }
        }

        [Fact]
        public void TransferOfSendGoodRemoveDeletesARecord()
        {
            using (var host = Host())
            {
                var record = SignRecord("C1");
                var removed = host.Post<MellatecResponse>("TransferOfSendGoodRemove", new { RecordUniqueId = record });
                Assert.Null(removed.ErrCode);
                // The row stays in the table; only its deletion flag is set.
                Assert.True((bool)TestHost.Scalar("SELECT DeletionStateCode FROM TransferSignRecords"));
            }
        }

        [Fact]
        public void TransferOfMergeShowsARecordToMerge()
        {
            using (var host = Host())
            {
                var record = SignRecord("C1");
                // Looked up by box number. Target 9 and storage 1 come from the sign record
                // CollectBox wrote.
                var shown = host.Get<TransferOfMergeResponse>("api/TransferOfMerge?" + Query(host, "BusinessNo=C1"));
                Assert.Equal(record, shown.ModelInfo.UniqueId);
                Assert.Equal(9, shown.ModelInfo.TargetWarehouseId);
                Assert.Equal(1L, shown.ModelInfo.StorageId);
            }
        }

        [Fact]
        public void TransferOfMergeBundlesTwoRecords()
        {
            using (var host = Host())
            {
                var records = new[] { SignRecord("C1"), SignRecord("C2") };
                // Both records go in one list with the same target and storage.
                var merged = host.Post<MellatecResponse>("TransferOfMerge", new { MergeModelList = Array.ConvertAll(records, m => new { UniqueId = m, TargetWarehouseId = 9, StorageId = 1, IsShare = false }) });
                Assert.Null(merged.ErrCode);
                // The merge adds a parent sign record of business kind 16, and that record's
                // BusinessUniqueId becomes the MergeParentUniqueId of both merged records.
                var parent = TestHost.Scalar("SELECT BusinessUniqueId FROM TransferSignRecords WHERE BusinessEnumValue = 16");
                Assert.Equal(2L, TestHost.Scalar("SELECT COUNT(*) FROM TransferSignRecords WHERE MergeParentUniqueId = @p0", parent));
            }
        }

        [Fact]
        public void TransferOfCreatedMakesACardAndPublishesItsFee()
        {
            // The broker must be reachable at 127.0.0.1.
            using (var host = Host())
            using (var connection = new ConnectionFactory { HostName = "127.0.0.1" }.CreateConnection())
            using (var channel = connection.CreateModel())
            {
                // The queue is declared durable, non-exclusive and not auto-deleted, then purged
                // so that BasicGet reads only this test's message.
                channel.QueueDeclare(RabbitMqExchangeAndKeyConst.CreateFeeService.Queue, true, false, false, null);
                channel.QueuePurge(RabbitMqExchangeAndKeyConst.CreateFeeService.Queue);
                TestHost.Execute("UPDATE Warehouses SET WarehouseTypeId = 10 WHERE WarehouseId = 9");
                var records = new[] { SignRecord("C1"), SignRecord("C2"), SignRecord("C3") };
                // C3 is marked to be created alone.
                TestHost.Execute("UPDATE TransferSignRecords SET IsAloneCreated = 1 WHERE BusinessOrderNo = 'C3'");
                var created = host.Post<MellatecResponse>("TransferOfCreated", new { DetailUniqueIdList = records });
                Assert.Null(created.ErrCode);
                // No card may differ from status 4 or target 9, so every created card has both.
                Assert.Equal(0L, TestHost.Scalar("SELECT COUNT(*) FROM AbroadStockOutCardRecords WHERE StatuId <> 4 OR TargetWarehouseId <> 9"));
                // group_concat joins with commas, and the inner ORDER BY sorts the serial numbers
                // so the string can be compared with the sorted message list.
                var serialNos = (string)TestHost.Scalar("SELECT group_concat(SerialNo) FROM (SELECT SerialNo FROM AbroadStockOutCardRecords ORDER BY SerialNo)");
                // Three links, one per record.
                Assert.Equal(3L, TestHost.Scalar("SELECT COUNT(*) FROM StockOutCollect2AbroadCardRecords"));
                // Reads one message and acknowledges it at once.
                var message = channel.BasicGet(RabbitMqExchangeAndKeyConst.CreateFeeService.Queue, true);
                var eto = JsonConvert.DeserializeObject<CreateFeeServiceEto>(Encoding.UTF8.GetString(message.Body.ToArray()));
                var sent = eto.StatusNodeValue.ValueString.Split(',');
                Array.Sort(sent, StringComparer.Ordinal);
                // The two serial numbers in the message equal the full sorted list of cards, so
                // the three records became two cards and both were published.
                Assert.Equal(2, sent.Length);
                Assert.Equal(serialNos, string.Join(",", sent));
                Assert.Equal("后台APP扫描入库", eto.SourceType);
            }
        }

        [Fact]
        public void TransferAndDeliveryCardsDrawTheirSerialNumbersFromOneCounter()
        {
            using (new TestHost())
            {
                // Both numbers are drawn from the same table under different names within one
                // host; the test checks only that the two draws differ.
                Assert.NotEqual(DB.GetSequenceNo<string>("AbroadStockOutCardRecords", "ZhuanSerialNo"), DB.GetSequenceNo<string>("AbroadStockOutCardRecords", "SerialNo"));
            }
        }

        [Fact]
        public void TransferOfDetailRemoveTakesASentNumberOffOnlyWithItsRight()
        {
            using (var host = Host())
            {
                var card = Card("Z1", 9);
                // Setting StockOutOn makes the card count as sent, so removing a number from it
                // takes an extra right.
                TestHost.Execute("UPDATE AbroadStockOutCardRecords SET StockOutOn = @p0", DateTime.Now);
                Link(card, CollectBox("C1", 9), 1);
                Func<MellatecResponse> remove = () => host.Post<MellatecResponse>("TransferOfDetailRemove", new { BusinessNo = "C1", RemoveReason = "错扫" });
                Assert.Equal("已发货或已付款，无权限删除", remove().ErrMsg);
                // Right 46 is added to user 1 directly, without signing in again.
                TestHost.Execute("INSERT INTO User2Rights (ID, UserID, RightId) VALUES (@p0, 1, 46)", Guid.NewGuid().ToString());
                // C1 was the card's only link, so removing it also deletes the card, as the
                // message and the now-empty table show.
                Assert.Equal("操作成功;当前是最后一条明细，对应中转单已删除", remove().Message);
                Assert.Equal(0L, TestHost.Scalar("SELECT COUNT(*) FROM AbroadStockOutCardRecords"));
            }
        }

        [Fact]
        public void TransferOfLocationExecptionSetsTheCardBackToReceived()
        {
            using (var host = Host())
            {
                // The card starts at status 2 with a stock-out time and a carrier contact.
                var card = Card("Z1", 9, statuId: 2);
                TestHost.Execute("UPDATE AbroadStockOutCardRecords SET StockOutOn = @p0, CarrierContact = 'Dara'", DateTime.Now);
                var done = host.Post<MellatecResponse>("TransferOfLocationExecption", new { RecordUniqueId = card });
                Assert.Null(done.ErrCode);
                // IFNULL turns nulls into empty strings, so "3||" means status 3 with both fields
                // cleared.
                Assert.Equal("3||", TestHost.Scalar("SELECT StatuId || '|' || IFNULL(StockOutOn, '') || '|' || IFNULL(CarrierContact, '') FROM AbroadStockOutCardRecords"));
                // The exception is logged with operation type 1.
                Assert.Equal(1, Convert.ToInt32(TestHost.Scalar("SELECT OperationType FROM TransferOperationLogs")));
            }
        }

        [Fact]
        public void TransferOfReleaseHandsTheCardOverWithItsPhotos()
        {
            using (var host = Host())
            {
                var card = Card("Z1", 9, statuId: 2);
                // Release takes the card id and a list of photo URLs.
                var released = host.Post<MellatecResponse>("TransferOfRelease", new { RecordUniqueId = card, ImageUrlList = new[] { "http://img/1.jpg" } });
                Assert.Null(released.ErrCode);
                Assert.Equal(3, Convert.ToInt32(TestHost.Scalar("SELECT StatuId FROM AbroadStockOutCardRecords")));
                // The photo is stored under the card's id, which is compared as text.
                Assert.Equal("http://img/1.jpg", TestHost.Scalar("SELECT ImageUrl FROM AbroadTransferReleaseImages WHERE BusinessUniqueId = @p0", card.ToString()));
                // Release logs operation type 2, where the exception path logs type 1.
                Assert.Equal(2, Convert.ToInt32(TestHost.Scalar("SELECT OperationType FROM TransferOperationLogs")));
            }
        }
    }
}
