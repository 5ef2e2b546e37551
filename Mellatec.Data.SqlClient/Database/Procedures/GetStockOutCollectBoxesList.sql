-- Collect boxes formed at or bound for warehouse @MQ2, newest first, a page at a time. @MQ6 an
-- in-stock status, @MQ4/@MQ5 a creation-time range, @MQ20 part of the box number.
SELECT x.UniqueId, x.CollectSerialNo, x.WarehouseId, w.WarehouseName, x.TargetWarehouseId, t.WarehouseName AS TargetWarehouseName,
    x.InStockStatusId, x.TotalPcs, x.TotalWeight, x.TotalVolume, x.CreatedOn, x.CreatedByName, COUNT(*) OVER () AS row_count
FROM StockOutCollectBoxes x
LEFT JOIN Warehouses w ON w.WarehouseId = x.WarehouseId
LEFT JOIN Warehouses t ON t.WarehouseId = x.TargetWarehouseId
WHERE x.DeletionStateCode = 0
    AND (x.WarehouseId = @MQ2 OR x.TargetWarehouseId = @MQ2)
    AND (@MQ6 IS NULL OR x.InStockStatusId = @MQ6)
    AND (@MQ4 IS NULL OR x.CreatedOn >= @MQ4)
    AND (@MQ5 IS NULL OR x.CreatedOn <= @MQ5)
    AND (@MQ20 IS NULL OR x.CollectSerialNo LIKE '%' || @MQ20 || '%')
ORDER BY x.CreatedOn DESC
LIMIT CAST(@page_size AS INTEGER) OFFSET (CAST(@page_number AS INTEGER) - 1) * CAST(@page_size AS INTEGER);
