-- Warehouses, storages, boxes and seller packages for the warehouse, collect-bag and waiting-package
-- tests: user 1 works at Phnom Penh and may work in three warehouses; box B010 is already in their bag.
UPDATE Users SET WorkingWarehouseId = 2 WHERE UserID = 1;
INSERT INTO Warehouses (WarehouseId, WarehouseName, WarehouseTypeId, UniqueId, IsNative, IsAbroad, IsAgent)
VALUES (1, 'Shenzhen', 1, '57000000-0000-0000-0000-000000000001', 1, 0, 0),
    (2, 'Phnom Penh', 2, '57000000-0000-0000-0000-000000000002', 0, 1, 0),
    (3, 'Bangkok Agent', 3, '57000000-0000-0000-0000-000000000003', 0, 0, 1),
    (4, 'Hanoi', 2, '57000000-0000-0000-0000-000000000004', 0, 1, 0);
INSERT INTO User2Warehouses (UserId, WarehouseId) VALUES (1, 1), (1, 2), (1, 3);
INSERT INTO Storages (StorageId, WarehouseId, StorageCode) VALUES (21, 2, 'A01'), (22, 2, 'B01'), (11, 1, 'S01');
INSERT INTO StockOutBoxes (BoxId, UniqueId, BoxSerialNo, WarehouseId, TargetWarehouseId, CustomerCode, CreatedOn, CalculateFreightTypeId, TranationalFreightTypeId, BoxGoodTypeId, BoxWeight, CollectUniqueId, AuditedById, AuditedByName, AuditedOn)
VALUES (10, '5b000000-0000-0000-0000-000000000010', 'B010', 1, 2, 'KH0001', '2026-01-04 09:00:00', 2, 1, 1, 8, NULL, 1, 'Admin', '2026-01-04 10:00:00'),
    (1, '5b000000-0000-0000-0000-000000000001', 'B001', 1, 2, 'KH0001', '2026-01-05 09:00:00', 2, 1, 1, 10, NULL, NULL, NULL, NULL),
    (2, '5b000000-0000-0000-0000-000000000002', 'B002', 1, 2, 'KH0001', '2026-01-05 09:00:00', 2, 1, 1, 5, '5c000000-0000-0000-0000-000000000001', NULL, NULL, NULL),
    (3, '5b000000-0000-0000-0000-000000000003', 'B003', 1, 2, 'KH0001', '2026-01-05 09:00:00', 2, 1, 1, NULL, NULL, NULL, NULL, NULL),
    (4, '5b000000-0000-0000-0000-000000000004', 'B004', 1, 4, 'KH0001', '2026-01-05 09:00:00', 2, 1, 1, 6, NULL, NULL, NULL, NULL);
INSERT INTO StockInOrders (StockInOrderId, StockInSerialNo, BoxId) VALUES (1, 'SI001', 1), (4, 'SI004', 4), (10, 'SI010', 10);
INSERT INTO ShopPackages (Id, ShopName, OrderNo, ExpressNo, WarehouseId, ChargeStateId, CreatedOn)
VALUES ('5d000000-0000-0000-0000-000000000001', 'Lucky Shop', 'SO001', 'SP001', 2, 0, '2026-01-05 10:00:00'),
    ('5d000000-0000-0000-0000-000000000002', 'Green Shop', 'SO002', 'SP002', 2, 0, '2026-01-06 10:00:00'),
    ('5d000000-0000-0000-0000-000000000003', 'Lucky Shop', 'SO003', 'SP003', 2, 1, '2026-01-07 10:00:00');
INSERT INTO OrderItems (ItemId, ProductName) VALUES (101, 'Rice cooker'), (102, 'Kettle');
INSERT INTO ShopPackageItems (Id, PackageId, ItemId, Quantity)
VALUES ('5e000000-0000-0000-0000-000000000001', '5d000000-0000-0000-0000-000000000001', 101, 2),
    ('5e000000-0000-0000-0000-000000000002', '5d000000-0000-0000-0000-000000000001', 102, 1);
INSERT INTO BusinessExpresses (ExpressId, ExpressNo, CustomerId, WarehouseId, TargetWarehouseId, PayTypeId, ExpressStatuId, SourceId, CreatedOn)
VALUES ('5f000000-0000-0000-0000-000000000001', 'SP001', 10, 2, 2, 1, 1, 2, '2026-01-05 10:00:00');
INSERT INTO ExpressPackageItems (UniqueId, ExpressId, ItemName, PackageCount) VALUES ('5f100000-0000-0000-0000-000000000001', '5f000000-0000-0000-0000-000000000001', 'Parcel', 3);
