-- Sets the charge state of the seller's package with this express number and of its order
-- items. With @udt_ShopPackageItems (JSON rows Id, Quantity) only the items signed in with a
-- quantity count, and each item keeps its signed quantity; without it, every item of the package.
UPDATE ShopPackages
SET ChargeStateId = ifnull(@StateId, 1), ChargedById = @OperUserId, ChargedByName = @OperUserName, ChargedOn = datetime('now', '+8 hours')
WHERE ExpressNo = @ExpressNo;
UPDATE ShopPackageItems
SET SignedQuantity = (SELECT CAST(json_extract(t.value, '$.Quantity') AS int)
                      FROM json_each(@udt_ShopPackageItems) t
                      WHERE lower(json_extract(t.value, '$.Id')) = ShopPackageItems.Id)
WHERE @udt_ShopPackageItems IS NOT NULL
  AND PackageId IN (SELECT Id FROM ShopPackages WHERE ExpressNo = @ExpressNo);
UPDATE OrderItems
SET ChargeStateId = ifnull(@StateId, 1)
WHERE ItemId IN (SELECT i.ItemId
                 FROM ShopPackageItems i
                 JOIN ShopPackages p ON p.Id = i.PackageId
                 WHERE p.ExpressNo = @ExpressNo AND (@udt_ShopPackageItems IS NULL OR i.SignedQuantity > 0));
