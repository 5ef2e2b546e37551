-- The live sign records merged into the bundle whose business id is @detailId.
SELECT r.UniqueId,
       r.BusinessOrderNo AS BusinessNo,
       CASE WHEN upper(@Language) = 'EN' THEN
           CASE r.BusinessEnumValue WHEN 1 THEN 'Collect box' WHEN 2 THEN 'Printed box' WHEN 3 THEN 'Logistics box'
               WHEN 4 THEN 'Transfer parcel' WHEN 5 THEN 'Local express' WHEN 16 THEN 'Merge number' END
       ELSE
           CASE r.BusinessEnumValue WHEN 1 THEN '集包号' WHEN 2 THEN '打印箱号' WHEN 3 THEN '物流箱号'
               WHEN 4 THEN '转仓件' WHEN 5 THEN '本地单' WHEN 16 THEN '合包号' END
       END AS BusinessTypeName,
       CASE upper(@Language) WHEN 'EN' THEN w.WarehouseEnName WHEN 'KH' THEN w.WarehouseKhName ELSE w.WarehouseName END AS WareHouseName,
       r.CreatedByName AS OperationName,
       r.CreatedOn AS OperationTime
FROM TransferSignRecords r
LEFT JOIN Warehouses w ON w.WarehouseId = r.SignWarehouseId
WHERE r.MergeParentUniqueId = @detailId AND r.DeletionStateCode = 0
ORDER BY r.CreatedOn DESC;
