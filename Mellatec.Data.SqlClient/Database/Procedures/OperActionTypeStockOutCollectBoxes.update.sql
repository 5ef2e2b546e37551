-- Sets the size (cm: @AQ5 length, @AQ6 width, @AQ7 height) and weight (kg, @AQ8) of the open collect
-- box @UniqueId by @AQ3; its volume (m³) follows from the size. Refusals: 400.20.50 unknown box,
-- 400.20.53 box already on a shipping note.
CREATE TEMP TABLE result AS
SELECT CASE WHEN x.UniqueId IS NULL THEN '400.20.50' WHEN x.InStockStatusId <> 0 THEN '400.20.53' ELSE '' END AS code
FROM (SELECT 1) LEFT JOIN StockOutCollectBoxes x ON x.UniqueId = @UniqueId AND x.DeletionStateCode = 0;
UPDATE StockOutCollectBoxes
SET BoxLength = CAST(NULLIF(@AQ5, '') AS REAL), BoxWidth = CAST(NULLIF(@AQ6, '') AS REAL), BoxHeight = CAST(NULLIF(@AQ7, '') AS REAL),
    TotalWeight = CAST(NULLIF(@AQ8, '') AS REAL),
    TotalVolume = round(CAST(NULLIF(@AQ5, '') AS REAL) * CAST(NULLIF(@AQ6, '') AS REAL) * CAST(NULLIF(@AQ7, '') AS REAL) / 1000000, 4),
    ModifiedByName = @AQ3, ModifiedOn = datetime('now', 'localtime')
WHERE UniqueId = @UniqueId AND (SELECT code FROM result) = '';
SELECT CASE code WHEN '' THEN 0 ELSE 1 END AS OkStaus, code AS StatusErrorcode FROM result;
DROP TABLE result;
