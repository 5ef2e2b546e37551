-- Signs collect box @CollectSerialNo from warehouse @AQ1 in at its destination @AQ2 by @AQ4: each
-- parcel in it not yet there gets status 15 and a pickup code. Refusals: 400.20.50 unknown box,
-- 400.20.52 other warehouses, 400.20.53 box already signed.
CREATE TEMP TABLE result AS
SELECT x.UniqueId, CASE
        WHEN x.UniqueId IS NULL THEN '400.20.50'
        WHEN x.WarehouseId <> CAST(@AQ1 AS INTEGER) OR x.TargetWarehouseId IS NOT CAST(@AQ2 AS INTEGER) THEN '400.20.52'
        WHEN x.InStockStatusId = 2 THEN '400.20.53'
        ELSE '' END AS code
FROM (SELECT 1) LEFT JOIN StockOutCollectBoxes x ON x.CollectSerialNo = @CollectSerialNo AND x.DeletionStateCode = 0;
CREATE TEMP TABLE signed AS
SELECT b.ExpressId FROM Express2CollectBoxes l JOIN BusinessExpresses b ON b.ExpressId = l.ExpressId
WHERE l.CollectUniqueId = (SELECT UniqueId FROM result WHERE code = '') AND b.ExpressStatuId < 15;
UPDATE BusinessExpresses SET ExpressStatuId = 15, PickupCode = printf('%06d', abs(random()) % 1000000)
WHERE ExpressId IN (SELECT ExpressId FROM signed);
INSERT INTO ExpressOperationTraces (UniqueId, ExpressId, ExpressStatuId, WarehouseId, OperationOn, OperationName)
SELECT lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6))), ExpressId, 15, CAST(@AQ2 AS INTEGER), datetime('now', 'localtime'), @AQ4 FROM signed;
UPDATE StockOutCollectBoxes SET InStockStatusId = 2, ModifiedByName = @AQ4, ModifiedOn = datetime('now', 'localtime')
WHERE UniqueId = (SELECT UniqueId FROM result WHERE code = '');
SELECT CASE code WHEN '' THEN 0 ELSE 1 END AS OkStaus, code AS StatusErrorcode FROM result;
DROP TABLE signed;
DROP TABLE result;
