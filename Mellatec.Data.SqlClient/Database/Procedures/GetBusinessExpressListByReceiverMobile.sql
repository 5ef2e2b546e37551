-- Parcels for receiver mobile @Mobile waiting at warehouse @WarehouseId to be released: arrived
-- with a pickup code (status 15, or 16 by a piece label), or refused back at the warehouse that
-- collected them. The count, then the page @PageIndex of @PageSize rows.
CREATE TEMP TABLE waiting AS
SELECT b.ExpressId, c.UniqueId AS ContactId
FROM BusinessExpresses b
JOIN Express2ContactInfoes c ON c.rowid = (SELECT MAX(rowid) FROM Express2ContactInfoes WHERE ExpressId = b.ExpressId)
LEFT JOIN BusinessExpressExtends e ON e.ExpressId = b.ExpressId
WHERE c.ReceiverMobile = @Mobile
    AND b.ExpressStatuId <> 25
    AND ((b.TargetWarehouseId = @WarehouseId AND b.ExpressStatuId IN (15, 16)) OR (e.IsRefuse = 1 AND b.WarehouseId = @WarehouseId));
SELECT COUNT(*) FROM waiting;
SELECT b.ExpressId, b.ExpressNo, b.CustomerName, c.ReceiverName, c.ReceiverMobile, b.TargetWarehouseId, b.ExpressStatuId,
    b.PayTypeId, b.FreightAmount, b.CreatedOn
FROM waiting x
JOIN BusinessExpresses b ON b.ExpressId = x.ExpressId
JOIN Express2ContactInfoes c ON c.UniqueId = x.ContactId
ORDER BY b.CreatedOn DESC
LIMIT @PageSize OFFSET (@PageIndex - 1) * @PageSize;
DROP TABLE waiting;
