-- The order @OrderNo: T0 its header, T1 its boxes, T2 its delivery photos (type 8), T3 its
-- archive photos (other types).
SELECT i.CustomerCode, i.OrderNo, i.拣货员, i.派件员, i.Status, i.Address, i.Mobile, i.ReceiverName, i.StatuId,
       i.PickUpType, i.PickUpTypeId, i.LatSize, i.LngSize, i.RemindCount, i.LastRemindTime, i.DeliveryArriveTime
FROM TransnationalOrderInfos i
WHERE i.OrderNo = @OrderNo AND i.DeletionStateCode = 0
LIMIT 1;

SELECT b.BoxSerialNo, b.BoxWeight, b.BoxVolume, t.PickByName, t.PickOn
FROM TransnationalExpressOrders o
JOIN TransnationalExpressOrderItems t ON t.TransnationalId = o.TransnationalId
JOIN StockOutBoxes b ON b.BoxId = t.BoxId
WHERE o.OrderNo = @OrderNo AND o.DeletionStateCode = 0
ORDER BY b.BoxSerialNo;

CREATE TEMP TABLE Images AS
SELECT g.TypeId, g.ImageUrl
FROM TransnationalExpressOrders o
JOIN TransnationalExpressOrder2ImgageInfos g ON g.TransnationaUniquelId = o.UniqueId
WHERE o.OrderNo = @OrderNo AND o.DeletionStateCode = 0;

SELECT ImageUrl FROM Images WHERE TypeId = 8;

SELECT ImageUrl FROM Images WHERE TypeId <> 8;
