-- The newest identity card of the customer of a parcel collected at or bound for warehouse @MQ2.
SELECT b.ExpressId, b.ExpressNo, b.CustomerId, cu.CustomerCode, cu.CustomerName, i.RealName, i.IdentityNo, i.FrontImageUrl,
    i.BackImageUrl
FROM BusinessExpresses b
LEFT JOIN Customers cu ON cu.CustomerId = b.CustomerId
LEFT JOIN CustomerIdentityInfoes i ON i.rowid = (SELECT rowid FROM CustomerIdentityInfoes WHERE CustomerId = b.CustomerId ORDER BY CreatedOn DESC LIMIT 1)
WHERE b.ExpressId = @Id AND (b.WarehouseId = @MQ2 OR b.TargetWarehouseId = @MQ2);
