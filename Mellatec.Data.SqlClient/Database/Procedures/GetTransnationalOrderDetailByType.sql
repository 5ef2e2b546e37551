-- The numbers of the orders GetTransnationalOrderAmountByType counts, for the user's working
-- warehouse or the loading record @UniqueId.
SELECT o.OrderNo AS ExpressNo
FROM TransnationalExpressOrders o
WHERE o.StatuId = @TypeId AND o.DeletionStateCode = 0
  AND CASE WHEN @UniqueId IS NULL
           THEN o.WarehouseId = (SELECT u.WorkingWarehouseId FROM Users u WHERE u.UserID = @UserId)
           ELSE o.RecordId = @UniqueId END
ORDER BY o.OrderNo;
