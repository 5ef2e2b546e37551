-- Parcels collected at or bound for warehouse @MQ2, newest first, a page at a time. @MQ6 a status
-- ('0' = all), @MQ4/@MQ5 a creation-time range, @MQ20 a keyword (number, customer, receiver).
SELECT b.ExpressId, b.ExpressNo, cu.CustomerCode, b.CustomerName, b.WarehouseId, w.WarehouseName, b.TargetWarehouseId,
    t.WarehouseName AS TargetWarehouseName, b.ExpressStatuId, b.PayTypeId, b.FreightAmount, b.Weight, b.Volume,
    c.ReceiverName, c.ReceiverMobile, b.CreatedOn, COUNT(*) OVER () AS row_count
FROM BusinessExpresses b
LEFT JOIN Customers cu ON cu.CustomerId = b.CustomerId
LEFT JOIN Warehouses w ON w.WarehouseId = b.WarehouseId
LEFT JOIN Warehouses t ON t.WarehouseId = b.TargetWarehouseId
LEFT JOIN Express2ContactInfoes c ON c.rowid = (SELECT MAX(rowid) FROM Express2ContactInfoes WHERE ExpressId = b.ExpressId)
WHERE (b.WarehouseId = @MQ2 OR b.TargetWarehouseId = @MQ2)
    AND (COALESCE(@MQ6, '0') = '0' OR b.ExpressStatuId = @MQ6)
    AND (@MQ4 IS NULL OR b.CreatedOn >= @MQ4)
    AND (@MQ5 IS NULL OR b.CreatedOn <= @MQ5)
    AND (@MQ20 IS NULL OR b.ExpressNo LIKE '%' || @MQ20 || '%' OR b.CustomerName LIKE '%' || @MQ20 || '%'
        OR cu.CustomerCode LIKE '%' || @MQ20 || '%' OR c.ReceiverName LIKE '%' || @MQ20 || '%' OR c.ReceiverMobile LIKE '%' || @MQ20 || '%')
ORDER BY b.CreatedOn DESC
LIMIT CAST(@page_size AS INTEGER) OFFSET (CAST(@page_number AS INTEGER) - 1) * CAST(@page_size AS INTEGER);
