-- The operation log of a parcel collected at or bound for warehouse @MQ2, oldest first.
SELECT r.ExpressStatuId, r.WarehouseId, w.WarehouseName, r.TargetWarehouseId, t.WarehouseName AS TargetWarehouseName,
    r.OperationName, r.OperationOn
FROM ExpressOperationTraces r
JOIN BusinessExpresses b ON b.ExpressId = r.ExpressId
LEFT JOIN Warehouses w ON w.WarehouseId = r.WarehouseId
LEFT JOIN Warehouses t ON t.WarehouseId = r.TargetWarehouseId
WHERE b.ExpressId = @Id AND (b.WarehouseId = @MQ2 OR b.TargetWarehouseId = @MQ2)
ORDER BY r.OperationOn;
