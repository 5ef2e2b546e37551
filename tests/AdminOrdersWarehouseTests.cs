/*
 * Integration tests for the admin warehouse endpoints: the signed-in user's warehouses and
 * storages, the personal collect bag that boxes are scanned into and out of, and the list, detail
 * and signing of packages waiting to be signed. Each test signs in with module enum values and
 * loads the warehouse fixture script, then checks responses and table rows. Some routes return a
 * different response type depending on which query parameters are present.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using Mellatec.Api.Response.Admin;
using PelbeRex.AdminApi.Core;
using Xunit;

namespace PelbeRex.AdminApi.Tests
{
    public class AdminOrdersWarehouseTests
    {
        /// <summary>
        /// Unique id of the fixture package, shared by the package list and package detail tests.
        /// </summary>
        private const string Package1 = "5d000000-0000-0000-0000-000000000001";

        /// <summary>
        /// Rights arrive as AdminModuleEnum values and are cast to their int values because SignIn
        /// takes int ids.
        /// </summary>
        private static TestHost Host(params AdminModuleEnum[] rights)
        {
            return new TestHost().SignIn(rights.Select(p => (int)p).ToArray()).Load("AdminOrdersWarehouseData.sql");
        }

        /// <summary>
        /// Posts one box serial to the collect bag endpoint; tests read TipCode or ErrMsg from the
        /// result.
        /// </summary>
        private static User2CollectBoxResponse Scan(TestHost host, string boxSerialNo)
        {
            return host.Post<User2CollectBoxResponse>("User2CollectBox", new { BoxSerialNo = boxSerialNo });
        }

        [Fact]
        public void User2WarehouseFiltersTheUsersWarehousesByType()
        {
            using (var host = Host(AdminModuleEnum.工作仓))
            {
                // Type_Id 2 returns the single abroad warehouse; Type_Id 1 returns the single
                // native warehouse, matched by its unique id.
                var abroad = host.Get<AdminUserWarehouseResponse>("api/User2Warehouse?" + host.Query + "&Type_Id=2");
                Assert.Equal("Phnom Penh", abroad.WarehouseList.Single().WarehouseName);
                var native = host.Get<AdminUserWarehouseResponse>("api/User2Warehouse?" + host.Query + "&Type_Id=1");
                Assert.Equal(new Guid("57000000-0000-0000-0000-000000000001"), native.WarehouseList.Single().UniqueId);
                // A second type 2 warehouse is inserted with only id, name, type and abroad flag
                // and linked to user 1, after which the same type 2 query answers 500.
                TestHost.Execute("INSERT INTO Warehouses (WarehouseId, WarehouseName, WarehouseTypeId, IsAbroad) VALUES (5, 'Siem Reap', 2, 1); INSERT INTO User2Warehouses (UserId, WarehouseId) VALUES (1, 5)");
                var unreadable = host.Get<AdminUserWarehouseResponse>("api/User2Warehouse?" + host.Query + "&Type_Id=2");
                Assert.Equal("500", unreadable.ErrCode);
            }
        }

        [Fact]
        public void User2WarehouseListsTheStoragesOfAWarehouse()
        {
            using (var host = Host())
            {
                // The same User2Warehouse route answers with the storage list when WarehouseId is
                // given instead of Type_Id.
                var storages = host.Get<AdminWarehouseStorageResponse>("api/User2Warehouse?" + host.Query + "&WarehouseId=1");
                Assert.Equal("S01", storages.StorageList.Single().StorageCode);
            }
        }

        [Fact]
        public void User2WarehouseStorageListsTheWorkingWarehousesStorages()
        {
            using (var host = Host())
            {
                // Storages come from the user's working warehouse, in the order A01 then B01.
                var storages = host.Get<AdminWarehouseStorageResponse>("api/User2WarehouseStorage?" + host.Query);
                Assert.Equal(new[] { "A01", "B01" }, storages.StorageList.Select(p => p.StorageCode));
            }
        }

        [Fact]
        public void GetWorkWarehousListsTheSignedInUsersWarehouses()
        {
            using (var host = Host())
            {
                var warehouses = host.Get<AdminUserWarehouseResponse>("api/GetWorkWarehous?" + host.Query);
                Assert.Contains("Phnom Penh", warehouses.WarehouseList.Select(p => p.WarehouseName));
                // Swapping the session id in the query for a fresh Guid sends an unknown session,
                // which answers 401 Unauthorized. Send is used so that the raw status code can be
                // read.
                var unknown = host.Send(new HttpRequestMessage(HttpMethod.Get, "api/GetWorkWarehous?" + host.Query.Replace(host.Session.ToString(), Guid.NewGuid().ToString())));
                Assert.Equal(HttpStatusCode.Unauthorized, unknown.StatusCode);
            }
        }

        [Fact]
        public void User2CollectBoxPostScansABoxIntoMyBag()
        {
            using (var host = Host(AdminModuleEnum.我的集包袋))
            {
                // Tip code 1 marks a successful scan, and the box records the signed-in user's
                // name as its auditor; removal clears these auditor fields.
                Assert.Equal(1, Scan(host, "B001").TipCode);
                Assert.Equal("Admin", TestHost.Scalar("SELECT AuditedByName FROM StockOutBoxes WHERE BoxSerialNo = 'B001'"));
            }
        }

        [Fact]
        public void User2CollectBoxGetListsMyBag()
        {
            using (var host = Host(AdminModuleEnum.我的集包袋))
            {
                // The bag lists box B010 with its target warehouse name and freight type.
                var bag = host.Get<User2CollectBoxDetailResponse>("api/User2CollectBox?" + host.Query);
                Assert.Equal("B010", bag.BoxList.Single().BoxSerialNo);
                Assert.Equal("Phnom Penh", bag.TargetWarehouseName);
                Assert.Equal("大货", bag.FreightType);
            }
        }

        [Fact]
        public void User2CollectBoxGetWithABoxTakesItOutOfMyBag()
        {
            using (var host = Host(AdminModuleEnum.我的集包袋))
            {
                // Inserting 0 after sign= corrupts the signature, so the removal is refused with
                // 403. The untouched query then removes B010 with tip code 1, clearing its auditor
                // and recording user 1 as modifier.
                Assert.Equal("403", host.Get<User2CollectBoxResponse>("api/User2CollectBox?" + host.Query.Replace("sign=", "sign=0") + "&boxserialno=B010").ErrCode);
                Assert.Equal(1, host.Get<User2CollectBoxResponse>("api/User2CollectBox?" + host.Query + "&boxserialno=B010").TipCode);
                Assert.Equal(DBNull.Value, TestHost.Scalar("SELECT AuditedById FROM StockOutBoxes WHERE BoxSerialNo = 'B010'"));
                Assert.Equal(1L, TestHost.Scalar("SELECT ModifiedById FROM StockOutBoxes WHERE BoxSerialNo = 'B010'"));
            }
        }

        [Fact]
        public void CollectBagRefusesCollectedUnweighedAndMismatchedBoxes()
        {
            using (var host = Host(AdminModuleEnum.我的集包袋))
            {
                // Each refused scan returns its own message: B002 is already collected (tip code
                // 3), B003 has no confirmed size, and B004 targets a different storage than the
                // bag.
                var collected = Scan(host, "B002");
                Assert.Equal(3, collected.TipCode);
                Assert.Equal("该箱子已经集包，请勿重复集包", collected.ErrMsg);
                Assert.Equal("该箱子还未确认尺寸，请勿集包", Scan(host, "B003").ErrMsg);
                Assert.Equal("目标仓储不一致，当前箱子不能一起集包", Scan(host, "B004").ErrMsg);
                // Giving bag box B010 a VIP code makes B001 refused, although another test accepts
                // B001. The final count of one audited box shows that none of these scans added a
                // box.
                TestHost.Execute("UPDATE StockOutBoxes SET VipCode = 'VIP0001-01' WHERE BoxSerialNo = 'B010'");
                Assert.Equal("vip客户的货只能单独集包", Scan(host, "B001").ErrMsg);
                Assert.Equal(1L, TestHost.Scalar("SELECT COUNT(*) FROM StockOutBoxes WHERE AuditedById IS NOT NULL"));
            }
        }

        [Fact]
        public void WaitPackageListGetListsTheUnsignedPackages()
        {
            using (var host = Host(AdminModuleEnum.待签收包裹))
            {
                // ShopName Shop matches two packages, and page 1 of size 1 holds SP002.
                var page = host.Get<GetWaitPackageListResponse>("api/WaitPackageList?" + host.Query + "&PageSize=1&PageIndex=1&ShopName=Shop");
                Assert.Equal(2, page.TotalCount);
                Assert.Equal("SP002", page.PackageList.Single().ExpressNo);
                // Narrowing by shop name and end date leaves only the package with id Package1,
                // along with its warehouse name.
                var lucky = host.Get<GetWaitPackageListResponse>("api/WaitPackageList?" + host.Query + "&PageSize=10&PageIndex=1&ShopName=Lucky&EndDate=2026-01-05");
                Assert.Equal(new Guid(Package1), lucky.PackageList.Single().Id);
                Assert.Equal("Phnom Penh", lucky.PackageList.Single().WareHouseName);
            }
        }

        [Fact]
        public void WaitPackageListGetWithAPackageGivesItsItems()
        {
            using (var host = Host(AdminModuleEnum.待签收包裹详情))
            {
                // Passing packageId selects the item detail response. The URL is built without
                // host.Query and carries only the language and the session id as uniqueid.
                var package = host.Get<GetWaitPackageItemListResponse>("api/WaitPackageList?packageId=" + Package1 + "&language=CN&uniqueid=" + host.Session);
                Assert.Equal("SP001", package.ExpressNo);
                Assert.Equal("Phnom Penh", package.TartWarehouse);
                Assert.Equal(new[] { "Kettle", "Rice cooker" }, package.ItemList.Select(p => p.ProductName));
                Assert.Equal(2, package.ItemList[1].Quantity);
            }
        }

        [Fact]
        public void WaitPackageListPostSignsThePackage()
        {
            using (var host = Host(AdminModuleEnum.包裹签收))
            {
                // The first item is signed with quantity 2 and the second with 0. An unsigned post
                // of the same body is refused with 403 first.
                var items = new[] { new { PackageItemId = "5e000000-0000-0000-0000-000000000001", Quantity = 2 }, new { PackageItemId = "5e000000-0000-0000-0000-000000000002", Quantity = 0 } };
                Assert.Equal("403", host.PostUnsigned<SignWaitPackageResponse>("WaitPackageList", new { ExpressNo = "SP001", ItemList = items }).ErrCode);
                var signed = host.Post<SignWaitPackageResponse>("WaitPackageList", new { ExpressNo = "SP001", ItemList = items });
                Assert.Null(signed.ErrCode);
                // Only one express item row is written, Rice cooker with count 2, so the
                // zero-quantity item adds none. The shop package and order item 101 move to charge
                // state 1, and the package item records 2 signed.
                Assert.Equal("Rice cooker|2", TestHost.Scalar("SELECT group_concat(ItemName || '|' || PackageCount) FROM ExpressPackageItems"));
                Assert.Equal(1, Convert.ToInt32(TestHost.Scalar("SELECT ChargeStateId FROM ShopPackages WHERE ExpressNo = 'SP001'")));
                Assert.Equal("101", TestHost.Scalar("SELECT group_concat(ItemId) FROM OrderItems WHERE ChargeStateId = 1"));
                Assert.Equal(2, Convert.ToInt32(TestHost.Scalar("SELECT SignedQuantity FROM ShopPackageItems WHERE ItemId = 101")));
            }
        }
    }
}
