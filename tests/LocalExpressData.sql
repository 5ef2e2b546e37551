-- Business-express data for the local express tests: three warehouses, user 1 working at Phnom
-- Penh, a customer, four parcels, a collect box on a shipping note and a freight price.
UPDATE Users SET WorkingWarehouseId = 1 WHERE UserID = 1;
INSERT INTO Warehouses (WarehouseId, WarehouseName, WarehouseTypeId) VALUES (1, 'Phnom Penh', 2), (2, 'Siem Reap', 2), (3, 'Battambang', 2);
INSERT INTO Customers (CustomerId, CustomerCode, CustomerName, DefaultCurrencyCode) VALUES (10, 'KH0001', 'Dara', 'USD');
INSERT INTO CustomerIdentityInfoes (UniqueId, CustomerId, RealName, IdentityNo, FrontImageUrl, BackImageUrl, CreatedOn)
VALUES ('9d1c0000-0000-0000-0000-000000000001', 10, 'Dara Chea', 'ID-1', 'front.jpg', 'back.jpg', '2025-12-01 08:00:00');
INSERT INTO BusinessExpresses (ExpressId, ExpressNo, CustomerId, CustomerName, ExpressTypeId, WarehouseId, TargetWarehouseId, PayTypeId, ExpressStatuId, CurrencyCode, Remark, FreightAmount, Weight, Volume, CreatedOn, CreatedByName)
VALUES ('e0000000-0000-0000-0000-000000000001', 'LE001', 10, 'Dara', 1, 1, 2, 1, 3, 'USD', 'fragile', 12.5, 6, 0.25, '2026-01-05 10:00:00', 'Admin'),
    ('e0000000-0000-0000-0000-000000000002', 'LE002', 10, 'Dara', 1, 1, 3, 1, 4, 'USD', NULL, 7, 2, 0.1, '2026-01-06 10:00:00', 'Admin'),
    ('e0000000-0000-0000-0000-000000000003', 'LE003', 10, 'Dara', 1, 2, 1, 1, 15, 'USD', NULL, 8, 3, 0.2, '2026-01-07 10:00:00', 'Admin'),
    ('e0000000-0000-0000-0000-000000000004', 'LE004', 10, 'Dara', 1, 3, 2, 1, 3, 'USD', NULL, 5, 1, 0.1, '2026-01-08 10:00:00', 'Admin');
INSERT INTO BusinessExpressExtends (UniqueId, ExpressId, BillingMethod, CodAmount) VALUES ('e1000000-0000-0000-0000-000000000001', 'e0000000-0000-0000-0000-000000000001', 1, 30);
INSERT INTO Express2ContactInfoes (UniqueId, ExpressId, SendName, SendMobile, SendAddress, ReceiverName, ReceiverMobile, ReceiverAddress, ReceiverLatSize, ReceiverLngSize)
VALUES ('c0000000-0000-0000-0000-000000000001', 'e0000000-0000-0000-0000-000000000001', 'Dara', '010000000', 'St 1', 'Sok', '011111111', 'St 2, Siem Reap', 13.36, 103.86),
    ('c0000000-0000-0000-0000-000000000002', 'e0000000-0000-0000-0000-000000000002', 'Dara', '010000000', 'St 1', 'Sok', '011111111', 'St 2, Siem Reap', 13.36, 103.86),
    ('c0000000-0000-0000-0000-000000000003', 'e0000000-0000-0000-0000-000000000003', 'Dara', '010000000', 'St 1', 'Chan', '012345678', 'St 3, Phnom Penh', 11.55, 104.92);
INSERT INTO ExpressPackageItems (UniqueId, ExpressId, ItemName, PackageCount, PackageLength, PackageWidth, PackageHeight, Weight, Volume, CostWeight, UnitPrice, ExpressFee)
VALUES ('a0000000-0000-0000-0000-000000000001', 'e0000000-0000-0000-0000-000000000001', 'Box', 1, 50, 50, 50, 4, 0.125, 4, 50, 6.25),
    ('a0000000-0000-0000-0000-000000000002', 'e0000000-0000-0000-0000-000000000001', 'Box', 1, 50, 50, 50, 2, 0.125, 2, 50, 6.25);
INSERT INTO BusinessExpressSplitNoes (Id, ExpressId, SplitNo, Sort) VALUES ('5b000000-0000-0000-0000-000000000002', 'e0000000-0000-0000-0000-000000000001', 'LE001-2', 2),
    ('5b000000-0000-0000-0000-000000000001', 'e0000000-0000-0000-0000-000000000001', 'LE001-1', 1);
INSERT INTO Express2ImageInfos (UniqueId, ExpressId, ImageUrl, TypeId) VALUES ('1a000000-0000-0000-0000-000000000001', 'e0000000-0000-0000-0000-000000000001', 'volume.jpg', 5);
INSERT INTO ExpressOperationTraces (UniqueId, ExpressId, ExpressStatuId, WarehouseId, TargetWarehouseId, OperationOn, OperationName)
VALUES ('7a000000-0000-0000-0000-000000000002', 'e0000000-0000-0000-0000-000000000001', 3, 1, NULL, '2026-01-05 11:00:00', 'Admin'),
    ('7a000000-0000-0000-0000-000000000001', 'e0000000-0000-0000-0000-000000000001', 1, 1, 2, '2026-01-05 10:00:00', 'Admin');
INSERT INTO PackageItem2FinanceDetails (UniqueId, PackageId, PackageNo, FeeItem, GoodAmount, Credit, CurrencyCode)
VALUES ('f0000000-0000-0000-0000-000000000001', 'e0000000-0000-0000-0000-000000000003', 'LE003', 1, 0, 8, 'USD'),
    ('f0000000-0000-0000-0000-000000000002', 'e0000000-0000-0000-0000-000000000003', 'LE003', 2, 0, 20, 'USD');
INSERT INTO StockOutCheckInfoes (UniqueId, OrderNo, WarehouseId, TargetWarehouseId, TotalPcs, TotalWeight, TotalVolume, CreatedOn, CreatedByName)
VALUES ('d0000000-0000-0000-0000-000000000001', 'SN001', 1, 2, 1, 6, 0.25, '2026-01-05 13:00:00', 'Admin');
INSERT INTO StockOutCollectBoxes (UniqueId, CollectSerialNo, CheckUniqueId, WarehouseId, TargetWarehouseId, InStockStatusId, TotalPcs, TotalWeight, TotalVolume, CreatedOn, CreatedByName)
VALUES ('b0000000-0000-0000-0000-000000000001', 'CB001', 'd0000000-0000-0000-0000-000000000001', 1, 2, 1, 1, 6, 0.25, '2026-01-05 12:00:00', 'Admin'),
    ('b0000000-0000-0000-0000-000000000002', 'CB002', NULL, 1, 3, 0, 0, 0, 0, '2026-01-06 12:00:00', 'Admin');
INSERT INTO Express2CollectBoxes (UniqueId, ExpressId, CollectUniqueId) VALUES ('2b000000-0000-0000-0000-000000000001', 'e0000000-0000-0000-0000-000000000001', 'b0000000-0000-0000-0000-000000000001');
INSERT INTO ExpressFreightPrices (UniqueId, FromWarehouseId, ToWarehouseId, WeightPrice, VolumePrice, MaxWeight, MaxVolume)
VALUES ('fb000000-0000-0000-0000-000000000001', 1, 2, 1.5, 40, 100, 2);
