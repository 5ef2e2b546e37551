-- A collect box formed at or bound for warehouse @MQ2, then the parcels in it.
SELECT x.UniqueId, x.CollectSerialNo, x.CheckUniqueId, x.WarehouseId, w.WarehouseName, x.TargetWarehouseId,
    t.WarehouseName AS TargetWarehouseName, x.InStockStatusId, x.TotalPcs, x.TotalWeight, x.TotalVolume
FROM StockOutCollectBoxes x
LEFT JOIN Warehouses w ON w.WarehouseId = x.WarehouseId
LEFT JOIN Warehouses t ON t.WarehouseId = x.TargetWarehouseId
WHERE x.UniqueId = @Id AND (x.WarehouseId = @MQ2 OR x.TargetWarehouseId = @MQ2);
SELECT b.ExpressId, b.ExpressNo, cu.CustomerCode, b.CustomerName, b.WarehouseId, w.WarehouseName, b.TargetWarehouseId,
    t.WarehouseName AS TargetWarehouseName, b.ExpressStatuId, b.PayTypeId, b.FreightAmount, b.Weight, b.Volume,
    c.ReceiverName, c.ReceiverMobile, b.CreatedOn
FROM Express2CollectBoxes l
JOIN StockOutCollectBoxes x ON x.UniqueId = l.CollectUniqueId
JOIN BusinessExpresses b ON b.ExpressId = l.ExpressId
LEFT JOIN Customers cu ON cu.CustomerId = b.CustomerId
LEFT JOIN Warehouses w ON w.WarehouseId = b.WarehouseId
LEFT JOIN Warehouses t ON t.WarehouseId = b.TargetWarehouseId
LEFT JOIN Express2ContactInfoes c ON c.rowid = (SELECT MAX(rowid) FROM Express2ContactInfoes WHERE ExpressId = b.ExpressId)
WHERE x.UniqueId = @Id AND (x.WarehouseId = @MQ2 OR x.TargetWarehouseId = @MQ2)
ORDER BY b.ExpressNo;
