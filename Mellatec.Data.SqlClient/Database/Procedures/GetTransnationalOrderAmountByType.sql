-- The number of orders in status @TypeId (the StatuId value table): those of the loading record
-- @UniqueId when given, else those of warehouse @WarehouseId (NULL: the user's working warehouse).
SELECT COUNT(*)
FROM TransnationalExpressOrders o
WHERE o.StatuId = @TypeId AND o.DeletionStateCode = 0
  AND CASE WHEN @UniqueId IS NULL
           THEN o.WarehouseId = IFNULL(@WarehouseId, (SELECT u.WorkingWarehouseId FROM Users u WHERE u.UserID = @UserId))
           ELSE o.RecordId = @UniqueId END;
