-- Orders, boxes, collect bills and a storage for the picking, signing and release tests.
-- Q001 waits to be picked; Q002 has two boxes to pick; Q003 has D23 to pick and D24 picked;
-- Q004 to Q008 are loaded home deliveries of C002, whose platform (type 1) hears of failed ones.
INSERT INTO Warehouses (WarehouseId, WarehouseName, Tel) VALUES (6, '金边仓', '023888999'), (9, '暹粒仓', NULL);
INSERT INTO Storages (StorageId, WarehouseId, StorageCode) VALUES (901, 9, 'A-01');
INSERT INTO Customers (CustomerId, CustomerCode, FrontWebsiteId) VALUES (2002, 'C002', 3);
INSERT INTO ExpressPlatforms (CustomerCode, PlatformType) VALUES ('C002', 1);
INSERT INTO TransnationalExpressOrders (TransnationalId, UniqueId, OrderNo, CreatedOn, WarehouseId, StatuId, PickUpTypeId, CustomerCode, Mobile)
VALUES (11, '6e000000-0000-0000-0000-000000000011', 'Q001', datetime('now', '-3 days'), 6, 10, 1, 'C002', '0891'),
    (12, '6e000000-0000-0000-0000-000000000012', 'Q002', datetime('now', '-3 days'), 6, 11, 1, 'C002', '0892'),
    (13, '6e000000-0000-0000-0000-000000000013', 'Q003', datetime('now', '-3 days'), 6, 11, 1, 'C002', '0893'),
    (14, '6e000000-0000-0000-0000-000000000014', 'Q004', datetime('now', '-3 days'), 6, 12, 1, 'C002', '0894'),
    (15, '6e000000-0000-0000-0000-000000000015', 'Q005', datetime('now', '-3 days'), 6, 12, 1, 'C002', '0895'),
    (16, '6e000000-0000-0000-0000-000000000016', 'Q006', datetime('now', '-3 days'), 6, 12, 1, 'C002', '0896'),
    (17, '6e000000-0000-0000-0000-000000000017', 'Q007', datetime('now', '-3 days'), 6, 12, 1, 'C002', '0897'),
    (18, '6e000000-0000-0000-0000-000000000018', 'Q008', datetime('now', '-3 days'), 6, 12, 1, 'C002', '0898');
INSERT INTO StockOutBoxes (BoxId, UniqueId, BoxSerialNo, WarehouseId, TargetWarehouseId, CollectUniqueId, CustomerCode, BoxWeight)
VALUES (21, '6b000000-0000-0000-0000-000000000021', 'D21', 6, NULL, NULL, 'C002', 1),
    (22, '6b000000-0000-0000-0000-000000000022', 'D22', 6, NULL, NULL, 'C002', 1),
    (23, '6b000000-0000-0000-0000-000000000023', 'D23', 6, NULL, NULL, 'C002', 1),
    (24, '6b000000-0000-0000-0000-000000000024', 'D24', 6, NULL, NULL, 'C002', 1),
    (25, '6b000000-0000-0000-0000-000000000025', 'D25', 6, NULL, NULL, 'C002', 1),
    (31, '6b000000-0000-0000-0000-000000000031', 'Z31', 1, 9, NULL, 'C002', 3.5),
    (32, '6b000000-0000-0000-0000-000000000032', 'Z32', 1, 9, '6f000000-0000-0000-0000-000000000002', 'C002', 2),
    (40, '6b000000-0000-0000-0000-000000000040', 'Z40', 6, 9, NULL, 'C002', 4);
INSERT INTO TransnationalExpressOrderItems (UniqueId, TransnationalId, BoxId, PickById, PickByName, PickOn)
VALUES ('6a000000-0000-0000-0000-000000000021', 12, 21, NULL, NULL, NULL),
    ('6a000000-0000-0000-0000-000000000022', 12, 22, NULL, NULL, NULL),
    ('6a000000-0000-0000-0000-000000000023', 13, 23, NULL, NULL, NULL),
    ('6a000000-0000-0000-0000-000000000024', 13, 24, 3, 'Dara', datetime('now', '-1 days')),
    ('6a000000-0000-0000-0000-000000000025', 14, 25, 3, 'Dara', datetime('now', '-1 days'));
INSERT INTO StockOutCollectBoxes (UniqueId, CollectSerialNo, WarehouseId, TargetWarehouseId, TotalPcs, TotalWeight, CreatedOn)
VALUES ('6f000000-0000-0000-0000-000000000001', 'C100', 1, 9, 0, NULL, datetime('now')),
    ('6f000000-0000-0000-0000-000000000002', 'C200', 1, 9, 1, 2, datetime('now'));
INSERT INTO PackageSignRecords (UniqueId, ExpressNo, CompanyId, WarehouseId, UserId, UserName, OperationTime)
VALUES ('6d000000-0000-0000-0000-000000000001', 'YT100', 7, 6, 1, 'Admin', datetime('now'));
