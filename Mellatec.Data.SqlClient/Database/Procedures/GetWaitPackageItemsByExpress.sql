-- A seller's package, then its items with the ordered products.
SELECT p.ExpressNo, p.OrderNo, p.Id, w.WarehouseName AS WareHouseName
FROM ShopPackages p
LEFT JOIN Warehouses w ON w.WarehouseId = p.WarehouseId
WHERE p.Id = lower(@PackageId);
SELECT i.Id AS PackageItemId, o.ProductName, i.Quantity
FROM ShopPackageItems i
JOIN OrderItems o ON o.ItemId = i.ItemId
WHERE i.PackageId = lower(@PackageId)
ORDER BY o.ProductName;
