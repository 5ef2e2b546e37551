-- Delivery loading records (card types 1 by order, 2 by picking hand-over) of warehouse
-- @WarehouseId (NULL: all) created by @UserId (NULL: anyone) between the days @StartDate and
-- @EndDate (ISO; empty: open), in status @StatuId (NULL: any), newest first. T0: the page
-- (@PageIndex from 1), T1: the total.
CREATE TEMP TABLE Found AS
SELECT c.UniqueId AS Id
FROM AbroadStockOutCardRecords c
WHERE c.CardTypeId IN (1, 2)
  AND (@WarehouseId IS NULL OR c.WarehouseId = @WarehouseId)
  AND (@UserId IS NULL OR c.CreatedById = @UserId)
  AND (@StatuId IS NULL OR c.StatuId = @StatuId)
  AND (IFNULL(@StartDate, '') = '' OR date(c.CreatedOn) >= date(@StartDate))
  AND (IFNULL(@EndDate, '') = '' OR date(c.CreatedOn) <= date(@EndDate));

SELECT c.SerialNo, c.CreatedByName, c.CreatedOn, w.WarehouseName AS WareHouseName, c.UniqueId, c.WarehouseId,
       CASE c.StatuId WHEN 0 THEN '已创建' WHEN 1 THEN '装车中' WHEN 2 THEN '已发车' END AS StatuName
FROM Found f
JOIN AbroadStockOutCardRecords c ON c.UniqueId = f.Id
LEFT JOIN Warehouses w ON w.WarehouseId = c.WarehouseId
ORDER BY c.CreatedOn DESC
LIMIT CASE WHEN @PageSize > 0 THEN @PageSize ELSE 10 END
OFFSET (CASE WHEN @PageIndex > 1 THEN @PageIndex - 1 ELSE 0 END) * (CASE WHEN @PageSize > 0 THEN @PageSize ELSE 10 END);

SELECT COUNT(*) FROM Found;
