-- Puts parcel @ExpressNo, collected at warehouse @AQ1 for @AQ2, into the open collect box @UniqueId
-- of that route, or into a new one when @UniqueId is NULL, by @AQ4; the box totals follow its
-- parcels and the parcel waits for shipment (5). Refusals: 400.20.15 unknown number, 400.20.50
-- unknown box, 400.20.52 other warehouses, 400.20.53 parcel already boxed or box closed, 400.20.54
-- parcel not confirmed.
CREATE TEMP TABLE result AS
SELECT b.ExpressId, COALESCE(x.UniqueId, lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))) AS BoxId, CASE
        WHEN b.ExpressId IS NULL THEN '400.20.15'
        WHEN @UniqueId IS NOT NULL AND x.UniqueId IS NULL THEN '400.20.50'
        WHEN b.WarehouseId <> CAST(@AQ1 AS INTEGER) OR b.TargetWarehouseId <> CAST(@AQ2 AS INTEGER)
            OR x.UniqueId IS NOT NULL AND (x.WarehouseId <> b.WarehouseId OR x.TargetWarehouseId IS NOT b.TargetWarehouseId) THEN '400.20.52'
        WHEN EXISTS (SELECT 1 FROM Express2CollectBoxes WHERE ExpressId = b.ExpressId) OR x.InStockStatusId <> 0 THEN '400.20.53'
        WHEN b.ExpressStatuId NOT BETWEEN 3 AND 6 THEN '400.20.54'
        ELSE '' END AS code
FROM (SELECT 1) LEFT JOIN BusinessExpresses b ON b.ExpressNo = @ExpressNo
LEFT JOIN StockOutCollectBoxes x ON x.UniqueId = @UniqueId AND x.DeletionStateCode = 0;
INSERT INTO SequenceNumbers (Name, Value) SELECT 'StockOutCollectBoxes.CollectSerialNo', 1 FROM result WHERE code = '' AND @UniqueId IS NULL
ON CONFLICT(Name) DO UPDATE SET Value = Value + 1;
INSERT INTO StockOutCollectBoxes (UniqueId, CollectSerialNo, WarehouseId, TargetWarehouseId, CreatedOn, CreatedByName)
SELECT BoxId, strftime('%Y%m%d', 'now', 'localtime') || printf('%06d', (SELECT Value FROM SequenceNumbers WHERE Name = 'StockOutCollectBoxes.CollectSerialNo')),
    CAST(@AQ1 AS INTEGER), CAST(@AQ2 AS INTEGER), datetime('now', 'localtime'), @AQ4
FROM result WHERE code = '' AND @UniqueId IS NULL;
INSERT INTO Express2CollectBoxes (UniqueId, ExpressId, CollectUniqueId) SELECT lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6))), ExpressId, BoxId FROM result WHERE code = '';
UPDATE BusinessExpresses SET ExpressStatuId = 5 WHERE ExpressId = (SELECT ExpressId FROM result WHERE code = '') AND ExpressStatuId < 5;
INSERT INTO ExpressOperationTraces (UniqueId, ExpressId, ExpressStatuId, WarehouseId, TargetWarehouseId, OperationOn, OperationName)
SELECT lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6))), b.ExpressId, b.ExpressStatuId, b.WarehouseId, b.TargetWarehouseId, datetime('now', 'localtime'), @AQ4
FROM result r JOIN BusinessExpresses b ON b.ExpressId = r.ExpressId WHERE r.code = '';
UPDATE StockOutCollectBoxes
SET TotalPcs = (SELECT COUNT(*) FROM Express2CollectBoxes WHERE CollectUniqueId = StockOutCollectBoxes.UniqueId),
    TotalWeight = (SELECT SUM(b.Weight) FROM Express2CollectBoxes l JOIN BusinessExpresses b ON b.ExpressId = l.ExpressId WHERE l.CollectUniqueId = StockOutCollectBoxes.UniqueId),
    TotalVolume = (SELECT SUM(b.Volume) FROM Express2CollectBoxes l JOIN BusinessExpresses b ON b.ExpressId = l.ExpressId WHERE l.CollectUniqueId = StockOutCollectBoxes.UniqueId)
WHERE UniqueId = (SELECT BoxId FROM result WHERE code = '');
SELECT CASE r.code WHEN '' THEN 0 ELSE 1 END AS OkStaus, r.code AS StatusErrorcode, b.ExpressStatuId
FROM result r LEFT JOIN BusinessExpresses b ON b.ExpressId = r.ExpressId;
DROP TABLE result;
