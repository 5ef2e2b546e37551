-- Freight of a parcel from warehouse @FromWareId to @ToWareId: the dearer of weight and volume at
-- the route's prices. code 100 with Price; 0 no weight nor volume, 1 unknown warehouse, 2 no price
-- for the route, 3 weight over the route's limit, 4 volume over it.
WITH p AS (SELECT * FROM ExpressFreightPrices WHERE FromWarehouseId = @FromWareId AND ToWarehouseId = @ToWareId LIMIT 1)
SELECT CASE
        WHEN COALESCE(CAST(@Weight AS REAL), 0) <= 0 AND COALESCE(CAST(@Volume AS REAL), 0) <= 0 THEN '0'
        WHEN NOT EXISTS (SELECT 1 FROM Warehouses WHERE WarehouseId = @FromWareId)
            OR NOT EXISTS (SELECT 1 FROM Warehouses WHERE WarehouseId = @ToWareId) THEN '1'
        WHEN NOT EXISTS (SELECT 1 FROM p) THEN '2'
        WHEN CAST(@Weight AS REAL) > (SELECT MaxWeight FROM p) THEN '3'
        WHEN CAST(@Volume AS REAL) > (SELECT MaxVolume FROM p) THEN '4'
        ELSE '100'
    END AS code,
    (SELECT round(max(COALESCE(CAST(@Weight AS REAL), 0) * WeightPrice, COALESCE(CAST(@Volume AS REAL), 0) * VolumePrice), 2) FROM p) AS Price;
