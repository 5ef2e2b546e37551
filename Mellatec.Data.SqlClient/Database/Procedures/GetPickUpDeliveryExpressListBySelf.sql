-- The orders user @PickUper loaded for delivery (operation 12) between the days @StartDate and
-- @EndDate (ISO; empty: open), in warehouse @WarehouseId and status @StatuId (0: any), last loaded
-- first. T0: the page (@PageIndex from 1), T1: the total.
CREATE TEMP TABLE Found AS
SELECT r.TransnationalId AS Id, MAX(r.OperationTime) AS LoadedOn
FROM TransnationalOrderOperationRecords r
JOIN TransnationalExpressOrders o ON o.TransnationalId = r.TransnationalId
WHERE r.TypeId = 12 AND r.OperationById = @PickUper AND o.DeletionStateCode = 0
  AND (IFNULL(@WarehouseId, 0) = 0 OR o.WarehouseId = @WarehouseId)
  AND (IFNULL(@StatuId, 0) = 0 OR o.StatuId = @StatuId)
  AND (IFNULL(@StartDate, '') = '' OR date(r.OperationTime) >= date(@StartDate))
  AND (IFNULL(@EndDate, '') = '' OR date(r.OperationTime) <= date(@EndDate))
GROUP BY r.TransnationalId;

SELECT i.CustomerCode, i.OrderNo, i.StatuId, i.CreatedOn, i.WarehouseId, i.WarehouseName, i.PickUpType, i.RemindCount, i.LastRemindTime
FROM Found f
JOIN TransnationalOrderInfos i ON i.TransnationalId = f.Id
ORDER BY f.LoadedOn DESC, f.Id DESC
LIMIT CAST(@PageSize AS INTEGER) OFFSET (MAX(@PageIndex, 1) - 1) * CAST(@PageSize AS INTEGER);

SELECT COUNT(*) FROM Found;
