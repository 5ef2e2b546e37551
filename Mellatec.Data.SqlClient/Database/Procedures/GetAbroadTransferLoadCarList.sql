-- Transfer cards of a warehouse, filtered by creator (@UserId NULL: all), date type (1 created,
-- 2 paid, 3 sent) and range, target, status (0 or NULL: all) and the numbers scanned onto them.
-- T0: the page (@PageIndex from 0), T1: the total. Dates are ISO or MM/dd/yyyy text.
CREATE TEMP TABLE Found AS
WITH d AS (
    SELECT CASE WHEN @StartDate LIKE '__/__/____%' THEN substr(@StartDate, 7, 4) || '-' || substr(@StartDate, 1, 2) || '-' || substr(@StartDate, 4, 2) || substr(@StartDate, 11) ELSE @StartDate END AS S,
           CASE WHEN @EndDate LIKE '__/__/____%' THEN substr(@EndDate, 7, 4) || '-' || substr(@EndDate, 1, 2) || '-' || substr(@EndDate, 4, 2) || substr(@EndDate, 11) ELSE @EndDate END AS E
), p AS (
    SELECT S, CASE length(E) WHEN 10 THEN E || ' 23:59:59.9999999' WHEN 19 THEN E || '.9999999' ELSE E END AS E FROM d
)
SELECT c.UniqueId AS Id
FROM AbroadStockOutCardRecords c, p
WHERE c.CardTypeId IN (5, 6, 7, 10)
  AND (@UserId IS NULL OR c.CreatedById = @UserId)
  AND (@WarehouseId IS NULL OR c.WarehouseId = @WarehouseId)
  AND (@TargetWarehouseId IS NULL OR c.TargetWarehouseId = @TargetWarehouseId)
  AND (IFNULL(@StatuId, 0) = 0 OR c.StatuId = @StatuId)
  AND (CASE @DataType WHEN 2 THEN c.PayFreightOn WHEN 3 THEN c.StockOutOn ELSE c.CreatedOn END) BETWEEN IFNULL(p.S, '0000') AND IFNULL(p.E, '9999')
  AND (@OrderNo IS NULL OR c.SerialNo = @OrderNo)
  AND (@CollectOrderNo IS NULL OR EXISTS (SELECT 1 FROM StockOutCollect2AbroadCardRecords l JOIN StockOutCollectBoxes b ON b.UniqueId = l.CollectUniqueId
        WHERE l.RecordId = c.UniqueId AND l.DeletionStateCode = 0 AND b.CollectSerialNo = @CollectOrderNo))
  AND (@CollBoxNo IS NULL OR EXISTS (SELECT 1 FROM StockOutCollect2AbroadCardRecords l JOIN StockInOrderPrintBoxDetails b ON b.UniqueId = l.CollectUniqueId
        WHERE l.RecordId = c.UniqueId AND l.DeletionStateCode = 0 AND (b.PringBoxNo = @CollBoxNo OR b.PrintCollectNo = @CollBoxNo)))
  AND (@BoxSerialNo IS NULL OR EXISTS (SELECT 1 FROM StockOutCollect2AbroadCardRecords l JOIN StockOutBoxes b ON b.UniqueId = l.CollectUniqueId
        WHERE l.RecordId = c.UniqueId AND l.DeletionStateCode = 0 AND b.BoxSerialNo = @BoxSerialNo))
  AND (@ExOrderNo IS NULL OR EXISTS (SELECT 1 FROM StockOutCollect2AbroadCardRecords l JOIN TransnationalExpressOrders o ON o.UniqueId = l.CollectUniqueId
        WHERE l.RecordId = c.UniqueId AND l.DeletionStateCode = 0 AND o.OrderNo = @ExOrderNo))
  AND (@CheckOrderNo IS NULL OR EXISTS (SELECT 1 FROM StockOutCollect2AbroadCardRecords l JOIN BusinessExpressSplitNoes s ON s.Id = l.CollectUniqueId
        JOIN BusinessExpresses e ON e.ExpressId = s.ExpressId
        WHERE l.RecordId = c.UniqueId AND l.DeletionStateCode = 0 AND (e.ExpressNo = @CheckOrderNo OR s.SplitNo = @CheckOrderNo)))
  AND (@MergeNo IS NULL OR EXISTS (SELECT 1 FROM StockOutCollect2AbroadCardRecords l
        WHERE l.RecordId = c.UniqueId AND l.DeletionStateCode = 0 AND l.MergeNO = @MergeNo));

SELECT c.UniqueId,
       c.SerialNo AS TransferNo,
       CASE upper(@Language) WHEN 'EN' THEN w.WarehouseEnName WHEN 'KH' THEN w.WarehouseKhName ELSE w.WarehouseName END AS WareHouseName,
       CASE upper(@Language) WHEN 'EN' THEN t.WarehouseEnName WHEN 'KH' THEN t.WarehouseKhName ELSE t.WarehouseName END AS TargetWarehouseName,
       c.CreatedByName AS OperationName,
       c.CreatedOn AS OperationTime,
       c.StatuId,
       CASE WHEN upper(@Language) = 'EN' THEN
           CASE c.StatuId WHEN 0 THEN 'Created' WHEN 1 THEN 'Loaded' WHEN 2 THEN 'Delivery' WHEN 3 THEN 'Received' WHEN 4 THEN 'Signed' WHEN 5 THEN 'To be paid' END
       ELSE
           CASE c.StatuId WHEN 0 THEN '已创建' WHEN 1 THEN '已装车' WHEN 2 THEN '派送中' WHEN 3 THEN '已签收' WHEN 4 THEN '已完成' WHEN 5 THEN '待付款' END
       END AS StatuName
FROM Found f
JOIN AbroadStockOutCardRecords c ON c.UniqueId = f.Id
LEFT JOIN Warehouses w ON w.WarehouseId = c.WarehouseId
LEFT JOIN Warehouses t ON t.WarehouseId = c.TargetWarehouseId
ORDER BY c.CreatedOn DESC
LIMIT @PageSize OFFSET @PageIndex * @PageSize;

SELECT COUNT(*) FROM Found;
