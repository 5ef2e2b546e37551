-- The parcels of collect box @MQ8, after its signature.
SELECT b.ExpressStatuId, b.CustomerId, b.ExpressId
FROM StockOutCollectBoxes x
JOIN Express2CollectBoxes l ON l.CollectUniqueId = x.UniqueId
JOIN BusinessExpresses b ON b.ExpressId = l.ExpressId
WHERE x.CollectSerialNo = @MQ8 AND x.DeletionStateCode = 0;
