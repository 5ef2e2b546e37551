-- The sellers' packages not signed in yet: the total, then one page (PageIndex from 1).
CREATE TEMP TABLE WaitPackageIds AS
SELECT Id FROM ShopPackages
WHERE ChargeStateId = 0
  AND (ifnull(@ShopName, '') = '' OR ShopName LIKE '%' || @ShopName || '%')
  AND (ifnull(@OrderNo, '') = '' OR OrderNo = @OrderNo)
  AND (ifnull(@ExpressNo, '') = '' OR ExpressNo = @ExpressNo)
  AND (ifnull(@DateFrom, '') = '' OR CreatedOn >= date(@DateFrom))
  AND (ifnull(@DateTo, '') = '' OR CreatedOn < date(@DateTo, '+1 day'));
SELECT count(*) AS TotalCount FROM WaitPackageIds;
SELECT p.Id, p.ExpressNo, p.OrderNo, p.ShopName, w.WarehouseName AS WareHouseName, p.CreatedOn
FROM ShopPackages p
JOIN WaitPackageIds i ON i.Id = p.Id
LEFT JOIN Warehouses w ON w.WarehouseId = p.WarehouseId
ORDER BY p.CreatedOn DESC, p.ExpressNo
LIMIT CAST(@PageSize AS int) OFFSET (max(CAST(@PageIndex AS int), 1) - 1) * CAST(@PageSize AS int);
DROP TABLE WaitPackageIds;
