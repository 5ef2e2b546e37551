-- One transfer card (@RecordId): T0 its header (always one row), T1 the live numbers on it.
SELECT c.SerialNo, c.UniqueId, c.StockOutOn, IFNULL(c.StorageId, 0) AS StorageId, c.CardOrderNo,
       CASE upper(@Language) WHEN 'EN' THEN w.WarehouseEnName WHEN 'KH' THEN w.WarehouseKhName ELSE w.WarehouseName END AS TargetWarehouseName
FROM (SELECT 1) one
LEFT JOIN AbroadStockOutCardRecords c ON c.UniqueId = @RecordId
LEFT JOIN Warehouses w ON w.WarehouseId = c.TargetWarehouseId;

SELECT l.UniqueId,
       COALESCE(b.CollectSerialNo, p.PringBoxNo, x.BoxSerialNo, o.OrderNo, s.SplitNo, l.MergeNO, l.BusinessNo) AS BusinessNo,
       l.TypeId AS BusinessTypeId,
       CASE WHEN upper(@Language) = 'EN' THEN
           CASE l.TypeId WHEN 1 THEN 'Collect box' WHEN 12 THEN 'Collect box' WHEN 2 THEN 'Printed box' WHEN 3 THEN 'Logistics box'
               WHEN 4 THEN 'Transfer parcel' WHEN 5 THEN 'Local express' WHEN 16 THEN 'Merge number' END
       ELSE
           CASE l.TypeId WHEN 1 THEN '集包号' WHEN 12 THEN '集包号' WHEN 2 THEN '打印箱号' WHEN 3 THEN '物流箱号'
               WHEN 4 THEN '转仓件' WHEN 5 THEN '本地单' WHEN 16 THEN '合包号' END
       END AS BusinessTypeName,
       l.CreatedByName AS OperationName,
       l.CreatedOn AS LoadCarTime
FROM StockOutCollect2AbroadCardRecords l
LEFT JOIN StockOutCollectBoxes b ON b.UniqueId = l.CollectUniqueId
LEFT JOIN StockInOrderPrintBoxDetails p ON p.UniqueId = l.CollectUniqueId
LEFT JOIN StockOutBoxes x ON x.UniqueId = l.CollectUniqueId
LEFT JOIN TransnationalExpressOrders o ON o.UniqueId = l.CollectUniqueId
LEFT JOIN BusinessExpressSplitNoes s ON s.Id = l.CollectUniqueId
WHERE l.RecordId = @RecordId AND l.DeletionStateCode = 0
ORDER BY l.CreatedOn DESC;
