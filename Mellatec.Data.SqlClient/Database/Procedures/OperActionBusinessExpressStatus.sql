-- Moves parcel @ExpressNo at its destination @AQ1 (from warehouse @AQ5 when given) to status @AQ4 by
-- @AQ3: 16, its piece label, gives it a pickup code; 20 hands it over for that code (@AQ8). Refusals:
-- 400.20.15 unknown number, 400.20.52 other warehouses, 400.20.53 already done, 400.20.54 not at the
-- step before, 400.20.55 wrong pickup code.
CREATE TEMP TABLE result AS
SELECT b.ExpressId, CAST(@AQ4 AS INTEGER) AS ExpressStatuId, CASE
        WHEN b.ExpressId IS NULL THEN '400.20.15'
        WHEN b.TargetWarehouseId <> CAST(@AQ1 AS INTEGER) OR CAST(@AQ5 AS INTEGER) NOT IN (0, b.WarehouseId) THEN '400.20.52'
        WHEN b.ExpressStatuId IN (20, 25) OR CAST(@AQ4 AS INTEGER) = 16 AND b.ExpressStatuId IN (15, 16) THEN '400.20.53'
        WHEN NOT (CAST(@AQ4 AS INTEGER) = 16 AND b.ExpressStatuId BETWEEN 3 AND 6 OR CAST(@AQ4 AS INTEGER) = 20 AND b.ExpressStatuId IN (15, 16)) THEN '400.20.54'
        WHEN CAST(@AQ4 AS INTEGER) = 20 AND b.PickupCode IS NOT @AQ8 THEN '400.20.55'
        ELSE '' END AS code
FROM (SELECT 1) LEFT JOIN BusinessExpresses b ON b.ExpressNo = @ExpressNo;
UPDATE BusinessExpresses SET ExpressStatuId = CAST(@AQ4 AS INTEGER),
    PickupCode = CASE CAST(@AQ4 AS INTEGER) WHEN 16 THEN printf('%06d', abs(random()) % 1000000) ELSE PickupCode END
WHERE ExpressId = (SELECT ExpressId FROM result WHERE code = '');
INSERT INTO ExpressOperationTraces (UniqueId, ExpressId, ExpressStatuId, WarehouseId, OperationOn, OperationName)
SELECT lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6))), ExpressId, ExpressStatuId, CAST(@AQ1 AS INTEGER), datetime('now', 'localtime'), @AQ3
FROM result WHERE code = '';
SELECT CASE code WHEN '' THEN 0 ELSE 1 END AS OkStaus, code AS StatusErrorcode, ExpressStatuId FROM result;
DROP TABLE result;
