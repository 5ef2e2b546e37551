-- The warehouses the admin user may work in, with their kind flags.
SELECT w.WarehouseId, w.WarehouseName AS WareHouseName, w.UniqueId,
       w.IsAbroad, w.IsForTest, w.IsNative, w.IsAgent, w.IsFenCang, w.IsZongCang
FROM User2Warehouses u
JOIN Warehouses w ON w.WarehouseId = u.WarehouseId
WHERE u.UserId = @UserId AND w.DeletionStateCode = 0
ORDER BY w.WarehouseId;
