-- One delivery loading record (@RecordId): T0 its header with the counts of its orders gone out
-- (HasOut) and still waiting to go (WaitOut, status 12 loaded); T1 its orders with their reminders.
SELECT c.SerialNo, c.UniqueId, c.CreatedByName,
       (SELECT COUNT(*) FROM TransnationalExpressOrders o WHERE o.RecordId = c.UniqueId AND o.StatuId <> 12) AS HasOut,
       (SELECT COUNT(*) FROM TransnationalExpressOrders o WHERE o.RecordId = c.UniqueId AND o.StatuId = 12) AS WaitOut,
       c.ExpectSendTime
FROM AbroadStockOutCardRecords c
WHERE c.UniqueId = @RecordId;

CREATE TEMP TABLE Orders (OrderNo nvarchar, CustomerCode nvarchar, StatuId tinyint, Mobile nvarchar, UniqueId uniqueidentifier, RemindCount int, LastRemindTime datetime);
INSERT INTO Orders
SELECT o.OrderNo, o.CustomerCode, o.StatuId, o.Mobile, o.UniqueId, o.RemindCount, o.LastRemindTime
FROM TransnationalExpressOrders o
WHERE o.RecordId = @RecordId
ORDER BY o.OrderNo;

SELECT * FROM Orders;
