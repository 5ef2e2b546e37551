-- One transfer load car (@RecordId): T0 its header, with the route's name in @Language in the
-- RouteId column; T1 its live transfer cards with their status in @Language.
SELECT r.StatuId, r.CarNumber, r.CarrierContact, r.CarrierMobile, r.DeliveryOn,
       CASE WHEN upper(@Language) = 'EN' THEN IFNULL(t.RouteEnName, t.RouteName) ELSE IFNULL(t.RouteCnName, t.RouteName) END AS RouteId
FROM AbroadTransferLoadCarRecords r
LEFT JOIN AbroadTransportationRoutes t ON t.UniqueId = r.RouteId
WHERE r.UniqueId = @RecordId;

SELECT d.UniqueId AS DetailUniqueId, c.SerialNo AS TransferNO, d.WarehouseName, d.TargetWarehouseName, d.CreatedByName, d.CreatedOn,
       c.StatuId,
       CASE WHEN upper(@Language) = 'EN' THEN
           CASE c.StatuId WHEN 0 THEN 'Created' WHEN 1 THEN 'Loaded' WHEN 2 THEN 'Delivery' WHEN 3 THEN 'Received' WHEN 4 THEN 'Signed' WHEN 5 THEN 'To be paid' END
       ELSE
           CASE c.StatuId WHEN 0 THEN '已创建' WHEN 1 THEN '已装车' WHEN 2 THEN '派送中' WHEN 3 THEN '已签收' WHEN 4 THEN '已完成' WHEN 5 THEN '待付款' END
       END AS StatuName
FROM AbroadTransferLoadCarDetails d
JOIN AbroadStockOutCardRecords c ON c.UniqueId = d.BusinessUniqueId
WHERE d.RecordUniqueId = @RecordId AND d.DeletionStateCode = 0
ORDER BY d.CreatedOn DESC;
