-- Whether parcel @ExpressNo exists for warehouse @AQ1 (collected there or bound for it). Refusals:
-- 400.20.15 unknown number, 400.20.52 other warehouses.
SELECT CASE code WHEN '' THEN 0 ELSE 1 END AS OkStaus, code AS StatusErrorcode, ExpressStatuId
FROM (SELECT CASE WHEN b.ExpressId IS NULL THEN '400.20.15'
        WHEN b.WarehouseId <> CAST(@AQ1 AS INTEGER) AND b.TargetWarehouseId <> CAST(@AQ1 AS INTEGER) THEN '400.20.52'
        ELSE '' END AS code, b.ExpressStatuId
    FROM (SELECT 1) LEFT JOIN BusinessExpresses b ON b.ExpressNo = @ExpressNo);
