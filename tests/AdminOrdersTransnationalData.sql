-- Orders, boxes, photos and operation records for the transnational order tests. User 1 (Admin)
-- works at Phnom Penh (6); Dara picked, Admin loaded P003, P004 and P005; Sok loaded P006.
-- P007 waits at the warehouse to be picked up by its customer C001 (1024) with code A1B2C3.
UPDATE Users SET WorkingWarehouseId = 6 WHERE UserID = 1;
INSERT INTO Warehouses (WarehouseId, WarehouseName) VALUES (6, '金边仓'), (9, '暹粒仓');
INSERT INTO User2Warehouses (UserId, WarehouseId) VALUES (1, 6);
INSERT INTO Customers (CustomerId, CustomerCode) VALUES (1024, 'C001');
INSERT INTO TransnationalExpressOrders (TransnationalId, UniqueId, OrderNo, CreatedOn, WarehouseId, StatuId, PickUpTypeId, RecordId, CustomerCode, Mobile, RandomCode, ReceiverName, Address, LatSize, LngSize)
VALUES (1, '7e000000-0000-0000-0000-000000000001', 'P001', datetime('now', '-7 days'), 6, 10, 1, NULL, 'C001', '0881', NULL, 'Sokha', 'St 51', NULL, NULL),
    (2, '7e000000-0000-0000-0000-000000000002', 'P002', datetime('now', '-6 days'), 6, 11, 1, NULL, 'C001', '0882', NULL, 'Sokha', 'St 51', NULL, NULL),
    (3, '7e000000-0000-0000-0000-000000000003', 'P003', datetime('now', '-5 days'), 6, 12, 1, '7c000000-0000-0000-0000-000000000001', 'C001', '0883', NULL, 'Vanna', 'St 63', 11.5564, 104.9282),
    (4, '7e000000-0000-0000-0000-000000000004', 'P004', datetime('now', '-4 days'), 6, 14, 2, '7c000000-0000-0000-0000-000000000001', 'C001', '0884', NULL, 'Vanna', 'St 63', NULL, NULL),
    (5, '7e000000-0000-0000-0000-000000000005', 'P005', datetime('now', '-3 days'), 6, 13, 1, NULL, 'C001', '0885', NULL, 'Vanna', 'St 63', NULL, NULL),
    (6, '7e000000-0000-0000-0000-000000000006', 'P006', datetime('now', '-2 days'), 9, 12, 1, NULL, 'C001', '0886', NULL, 'Dina', 'St 1', NULL, NULL),
    (7, '7e000000-0000-0000-0000-000000000007', 'P007', datetime('now', '-1 days'), 6, 12, 3, NULL, 'C001', '0887', 'A1B2C3', 'Dina', NULL, NULL, NULL);
INSERT INTO TransnationalOrderOperationRecords (UniqueId, TransnationalId, TypeId, OperationTime, OperationById, OperationByName)
VALUES ('7d000000-0000-0000-0000-000000000001', 2, 11, datetime('now', '-2 days'), 3, 'Dara'),
    ('7d000000-0000-0000-0000-000000000002', 3, 11, datetime('now', '-2 days'), 3, 'Dara'),
    ('7d000000-0000-0000-0000-000000000003', 3, 12, datetime('now', '-1 days'), 1, 'Admin'),
    ('7d000000-0000-0000-0000-000000000004', 4, 12, datetime('now', '-1 days'), 1, 'Admin'),
    ('7d000000-0000-0000-0000-000000000005', 5, 12, datetime('now', '-1 days'), 1, 'Admin'),
    ('7d000000-0000-0000-0000-000000000006', 5, 13, datetime('now'), 1, 'Admin'),
    ('7d000000-0000-0000-0000-000000000007', 6, 12, datetime('now', '-1 days'), 2, 'Sok');
INSERT INTO DistributionServiceBoxes (BoxSerialNo) VALUES ('B3');
INSERT INTO StockOutBoxes (BoxId, UniqueId, BoxSerialNo, WarehouseId, TargetWarehouseId, CustomerCode, BoxWeight, BoxVolume)
VALUES (3, '7b000000-0000-0000-0000-000000000003', 'B3', 6, NULL, 'C001', 12.5, 0.3),
    (7, '7b000000-0000-0000-0000-000000000007', 'B7', 6, NULL, 'C001', 2, 0.01),
    (8, '7b000000-0000-0000-0000-000000000008', 'K8', 6, 9, 'KHPDD', 5, 0.02);
INSERT INTO TransnationalExpressOrderItems (UniqueId, TransnationalId, BoxId, PickById, PickByName, PickOn)
VALUES ('7a000000-0000-0000-0000-000000000003', 3, 3, 3, 'Dara', datetime('now', '-2 days')),
    ('7a000000-0000-0000-0000-000000000007', 7, 7, NULL, NULL, NULL);
INSERT INTO TransnationalExpressOrder2ImgageInfos (UniqueId, TypeId, TransnationaUniquelId, ImageUrl)
VALUES ('79000000-0000-0000-0000-000000000001', 8, '7e000000-0000-0000-0000-000000000003', 'http://img/p003-delivered.jpg'),
    ('79000000-0000-0000-0000-000000000002', 1, '7e000000-0000-0000-0000-000000000003', 'http://img/p003-archive.jpg');
INSERT INTO StockOutOrders (StockOutOrderId, StockOutSerialNo, TargetWarehouseId, CreatedOn) VALUES (1, 'SO001', 9, '2026-01-05 10:00:00');
INSERT INTO StockInOrders (StockInOrderId, StockInSerialNo, BoxId, StockOutOrderId) VALUES (1, 'S001', NULL, 1), (2, 'S002', 8, 1);
INSERT INTO Base_Dictionary (UniqueId, Type, DataIndex, Value, CnName) VALUES ('78000000-0000-0000-0000-000000000001', 181, 1, 1, '入库');
INSERT INTO LogisticsOperationRecords (ID, WarehouseId, OperationOn, OperationById, OperationByName, OperationTypeId, BoxTypeId, Remark)
VALUES ('77000000-0000-0000-0000-000000000001', 6, '2026-01-05 08:00:00', 1, 'Admin', 1, 1, 'first'),
    ('77000000-0000-0000-0000-000000000002', 6, '2026-01-06 08:00:00', 1, 'Admin', 1, 2, 'second'),
    ('77000000-0000-0000-0000-000000000003', 6, '2026-01-07 08:00:00', 1, 'Admin', 2, 1, 'third'),
    ('77000000-0000-0000-0000-000000000004', 9, '2026-01-07 08:00:00', 2, 'Sok', 1, 1, 'elsewhere');
