-- The orders waiting to be picked, picked or loaded for delivery (status 10, 11, 12) in the
-- warehouses of user @UserId, oldest first. T0: the page (@PageIndex from 1), T1: the total.
CREATE TEMP TABLE Found AS
SELECT o.TransnationalId AS Id, o.CreatedOn
FROM TransnationalExpressOrders o
WHERE o.StatuId IN (10, 11, 12) AND o.DeletionStateCode = 0
  AND o.WarehouseId IN (SELECT WarehouseId FROM User2Warehouses WHERE UserId = @UserId);

SELECT i.CustomerCode, i.OrderNo, i.拣货员, i.派件员, i.Status, i.StatuId, i.WarehouseId
FROM Found f
JOIN TransnationalOrderInfos i ON i.TransnationalId = f.Id
ORDER BY f.CreatedOn, f.Id
LIMIT @PageSize OFFSET (MAX(@PageIndex, 1) - 1) * @PageSize;

SELECT COUNT(*) FROM Found;
