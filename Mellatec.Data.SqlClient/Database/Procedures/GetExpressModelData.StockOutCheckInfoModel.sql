-- A shipping note made at or bound for warehouse @MQ2, then the collect boxes on it.
SELECT n.UniqueId, n.OrderNo, n.WarehouseId, w.WarehouseName, n.TargetWarehouseId, t.WarehouseName AS TargetWarehouseName,
    n.TotalPcs, n.TotalWeight, n.TotalVolume, n.CreatedOn, n.CreatedByName
FROM StockOutCheckInfoes n
LEFT JOIN Warehouses w ON w.WarehouseId = n.WarehouseId
LEFT JOIN Warehouses t ON t.WarehouseId = n.TargetWarehouseId
WHERE n.UniqueId = @Id AND (n.WarehouseId = @MQ2 OR n.TargetWarehouseId = @MQ2);
SELECT x.UniqueId, x.CollectSerialNo, x.WarehouseId, w.WarehouseName, x.TargetWarehouseId, t.WarehouseName AS TargetWarehouseName,
    x.InStockStatusId, x.TotalPcs, x.TotalWeight, x.TotalVolume, x.CreatedOn, x.CreatedByName
FROM StockOutCollectBoxes x
JOIN StockOutCheckInfoes n ON n.UniqueId = x.CheckUniqueId
LEFT JOIN Warehouses w ON w.WarehouseId = x.WarehouseId
LEFT JOIN Warehouses t ON t.WarehouseId = x.TargetWarehouseId
WHERE n.UniqueId = @Id AND (n.WarehouseId = @MQ2 OR n.TargetWarehouseId = @MQ2) AND x.DeletionStateCode = 0
ORDER BY x.CollectSerialNo;
