-- Transfer load cars created from @StartDate (to the day of @EndDate when given), on route @RouteId
-- (the empty id: any), with serial number @CollectOrderNo or carrying the live transfer card
-- @OrderNo; newest first. T0: the total, T1: the page (@PageIndex from 0), route and status in
-- @Language. @UserId does not filter: every operator works on the same load cars.
CREATE TEMP TABLE Found AS
SELECT r.UniqueId AS Id
FROM AbroadTransferLoadCarRecords r
WHERE r.CarTypeId = 1
  AND julianday(r.CreatedOn) >= julianday(@StartDate)
  AND (@EndDate IS NULL OR date(r.CreatedOn) <= date(@EndDate))
  AND (@RouteId IS NULL OR @RouteId = '00000000-0000-0000-0000-000000000000' OR r.RouteId = @RouteId)
  AND (IFNULL(@CollectOrderNo, '') = '' OR r.SerialNo = @CollectOrderNo)
  AND (IFNULL(@OrderNo, '') = '' OR EXISTS (SELECT 1 FROM AbroadTransferLoadCarDetails d JOIN AbroadStockOutCardRecords c ON c.UniqueId = d.BusinessUniqueId
        WHERE d.RecordUniqueId = r.UniqueId AND d.DeletionStateCode = 0 AND c.SerialNo = @OrderNo));

SELECT COUNT(*) FROM Found;

SELECT r.UniqueId, r.SerialNo,
       CASE WHEN upper(@Language) = 'EN' THEN IFNULL(t.RouteEnName, t.RouteName) ELSE IFNULL(t.RouteCnName, t.RouteName) END AS RouteName,
       r.CarNumber AS CarNumName, r.CarrierContact AS DriverName, r.CarrierMobile AS DriverTel, r.DeliveryOn AS SendGoodTime,
       r.StatuId,
       CASE WHEN upper(@Language) = 'EN' THEN CASE r.StatuId WHEN 1 THEN 'Loading' WHEN 2 THEN 'Delivery' END
            ELSE CASE r.StatuId WHEN 1 THEN '装车中' WHEN 2 THEN '派送中' END END AS StatuName,
       r.CreatedByName AS OperationName, r.CreatedOn AS OperationTime
FROM Found f
JOIN AbroadTransferLoadCarRecords r ON r.UniqueId = f.Id
LEFT JOIN AbroadTransportationRoutes t ON t.UniqueId = r.RouteId
ORDER BY r.CreatedOn DESC
LIMIT @PageSize OFFSET @PageIndex * @PageSize;
