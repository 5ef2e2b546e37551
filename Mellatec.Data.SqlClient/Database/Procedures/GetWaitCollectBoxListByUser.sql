-- The user's collect bag in progress: the boxes they scanned that are not collected yet.
SELECT ROW_NUMBER() OVER (ORDER BY b.AuditedOn, b.BoxId) AS RowNum,
       b.BoxId, b.BoxSerialNo, b.BoxWeight, b.BoxGoodTypeId, b.TranationalFreightTypeId,
       b.CalculateFreightTypeId, b.BoxCategoryId, b.TargetWarehouseId, b.VipCode,
       w.WarehouseName AS TargetWarehouseName,
       CASE b.TranationalFreightTypeId WHEN 1 THEN '大货' WHEN 2 THEN '专线' END AS TranslationFreightType
FROM StockOutBoxes b
LEFT JOIN Warehouses w ON w.WarehouseId = b.TargetWarehouseId
WHERE b.AuditedById = @UserId AND b.CollectUniqueId IS NULL AND b.TargetWarehouseId IS NOT NULL
ORDER BY RowNum;
