-- The orders user @PickUper loaded (operation 12) that still wait for delivery: loaded (12) or
-- signed into a cabinet (14). T0: the orders, oldest first; T1: their count per pick-up type.
CREATE TEMP TABLE Found AS
SELECT o.TransnationalId AS Id
FROM TransnationalExpressOrders o
WHERE o.StatuId IN (12, 14) AND o.DeletionStateCode = 0
  AND EXISTS (SELECT 1 FROM TransnationalOrderOperationRecords r WHERE r.TransnationalId = o.TransnationalId AND r.TypeId = 12 AND r.OperationById = @PickUper);

SELECT i.CustomerCode, i.OrderNo, i.StatuId, i.CreatedOn, i.WarehouseId, i.WarehouseName, i.PickUpType AS TypeName, i.RemindCount, i.LastRemindTime
FROM Found f
JOIN TransnationalOrderInfos i ON i.TransnationalId = f.Id
ORDER BY i.CreatedOn;

SELECT i.PickUpType AS TypeName, COUNT(*) AS Count
FROM Found f
JOIN TransnationalOrderInfos i ON i.TransnationalId = f.Id
GROUP BY i.PickUpType
ORDER BY i.PickUpType;
