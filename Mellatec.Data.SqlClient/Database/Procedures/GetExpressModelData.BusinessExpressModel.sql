-- A parcel collected at or bound for warehouse @MQ2: the bill, its goods lines, its photos.
SELECT b.ExpressId, b.ExpressNo, cu.CustomerCode, b.CustomerName, b.WarehouseId, w.WarehouseName, b.TargetWarehouseId,
    t.WarehouseName AS TargetWarehouseName, b.ExpressStatuId, b.ExpressTypeId, b.ExpressModeId, b.PayTypeId, b.CurrencyCode,
    b.GoodAmount, b.FreightAmount, b.Weight, b.Volume, b.Remark, b.CustomerRemark, e.BillingMethod, e.PickupMethodId, e.CodAmount,
    e.IsCodFreightDeduction, c.SendName, c.SendMobile, c.SendAddress, c.ReceiverName, c.ReceiverMobile, c.ReceiverAddress,
    b.CreatedOn, b.CreatedByName
FROM BusinessExpresses b
LEFT JOIN Customers cu ON cu.CustomerId = b.CustomerId
LEFT JOIN Warehouses w ON w.WarehouseId = b.WarehouseId
LEFT JOIN Warehouses t ON t.WarehouseId = b.TargetWarehouseId
LEFT JOIN BusinessExpressExtends e ON e.ExpressId = b.ExpressId
LEFT JOIN Express2ContactInfoes c ON c.rowid = (SELECT MAX(rowid) FROM Express2ContactInfoes WHERE ExpressId = b.ExpressId)
WHERE b.ExpressId = @Id AND (b.WarehouseId = @MQ2 OR b.TargetWarehouseId = @MQ2);
SELECT i.UniqueId, i.ItemName, i.PackageCount, i.PackageLength, i.PackageWidth, i.PackageHeight, i.Weight, i.Volume, i.CostWeight,
    i.UnitPrice, i.ExpressFee
FROM ExpressPackageItems i
JOIN BusinessExpresses b ON b.ExpressId = i.ExpressId
WHERE b.ExpressId = @Id AND (b.WarehouseId = @MQ2 OR b.TargetWarehouseId = @MQ2);
SELECT m.ImageUrl, m.TypeId
FROM Express2ImageInfos m
JOIN BusinessExpresses b ON b.ExpressId = m.ExpressId
WHERE b.ExpressId = @Id AND (b.WarehouseId = @MQ2 OR b.TargetWarehouseId = @MQ2);
