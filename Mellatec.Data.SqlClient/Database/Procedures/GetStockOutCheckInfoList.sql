-- Shipping notes made at or bound for warehouse @MQ2, newest first, a page at a time. @MQ4/@MQ5 a
-- creation-time range, @MQ20 part of the note number.
SELECT n.UniqueId, n.OrderNo, n.WarehouseId, w.WarehouseName, n.TargetWarehouseId, t.WarehouseName AS TargetWarehouseName,
    n.TotalPcs, n.TotalWeight, n.TotalVolume, n.CreatedOn, n.CreatedByName, COUNT(*) OVER () AS row_count
FROM StockOutCheckInfoes n
LEFT JOIN Warehouses w ON w.WarehouseId = n.WarehouseId
LEFT JOIN Warehouses t ON t.WarehouseId = n.TargetWarehouseId
WHERE (n.WarehouseId = @MQ2 OR n.TargetWarehouseId = @MQ2)
    AND (@MQ4 IS NULL OR n.CreatedOn >= @MQ4)
    AND (@MQ5 IS NULL OR n.CreatedOn <= @MQ5)
    AND (@MQ20 IS NULL OR n.OrderNo LIKE '%' || @MQ20 || '%')
ORDER BY n.CreatedOn DESC
LIMIT CAST(@page_size AS INTEGER) OFFSET (CAST(@page_number AS INTEGER) - 1) * CAST(@page_size AS INTEGER);
