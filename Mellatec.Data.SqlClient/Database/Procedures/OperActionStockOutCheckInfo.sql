-- Puts collect box @CollectSerialNo, formed at warehouse @AQ1 for @AQ2, on shipping note @UniqueId of
-- that route, or on a new note when @UniqueId is NULL, by @AQ4; the note totals follow its boxes.
-- Refusals: 400.20.50 unknown box, 400.20.51 unknown note, 400.20.52 other warehouses, 400.20.53 box
-- already on a note or signed.
CREATE TEMP TABLE result AS
SELECT x.UniqueId AS BoxId, COALESCE(n.UniqueId, lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))) AS NoteId, CASE
        WHEN x.UniqueId IS NULL THEN '400.20.50'
        WHEN @UniqueId IS NOT NULL AND n.UniqueId IS NULL THEN '400.20.51'
        WHEN x.WarehouseId <> CAST(@AQ1 AS INTEGER) OR x.TargetWarehouseId IS NOT CAST(@AQ2 AS INTEGER)
            OR n.UniqueId IS NOT NULL AND (n.WarehouseId <> x.WarehouseId OR n.TargetWarehouseId IS NOT x.TargetWarehouseId) THEN '400.20.52'
        WHEN x.CheckUniqueId IS NOT NULL OR x.InStockStatusId <> 0 THEN '400.20.53'
        ELSE '' END AS code
FROM (SELECT 1) LEFT JOIN StockOutCollectBoxes x ON x.CollectSerialNo = @CollectSerialNo AND x.DeletionStateCode = 0
LEFT JOIN StockOutCheckInfoes n ON n.UniqueId = @UniqueId;
INSERT INTO SequenceNumbers (Name, Value) SELECT 'StockOutCheckInfo.OrderNo', 1 FROM result WHERE code = '' AND @UniqueId IS NULL
ON CONFLICT(Name) DO UPDATE SET Value = Value + 1;
INSERT INTO StockOutCheckInfoes (UniqueId, OrderNo, WarehouseId, TargetWarehouseId, CreatedOn, CreatedByName)
SELECT NoteId, strftime('%Y%m%d', 'now', 'localtime') || printf('%06d', (SELECT Value FROM SequenceNumbers WHERE Name = 'StockOutCheckInfo.OrderNo')),
    CAST(@AQ1 AS INTEGER), CAST(@AQ2 AS INTEGER), datetime('now', 'localtime'), @AQ4
FROM result WHERE code = '' AND @UniqueId IS NULL;
UPDATE StockOutCollectBoxes
SET CheckUniqueId = (SELECT NoteId FROM result), CTWOrderNo = (SELECT n.OrderNo FROM StockOutCheckInfoes n JOIN result r ON r.NoteId = n.UniqueId),
    InStockStatusId = 1, ModifiedByName = @AQ4, ModifiedOn = datetime('now', 'localtime')
WHERE UniqueId = (SELECT BoxId FROM result WHERE code = '');
UPDATE StockOutCheckInfoes
SET TotalPcs = (SELECT COUNT(*) FROM StockOutCollectBoxes WHERE CheckUniqueId = StockOutCheckInfoes.UniqueId AND DeletionStateCode = 0),
    TotalWeight = (SELECT SUM(TotalWeight) FROM StockOutCollectBoxes WHERE CheckUniqueId = StockOutCheckInfoes.UniqueId AND DeletionStateCode = 0),
    TotalVolume = (SELECT SUM(TotalVolume) FROM StockOutCollectBoxes WHERE CheckUniqueId = StockOutCheckInfoes.UniqueId AND DeletionStateCode = 0)
WHERE UniqueId = (SELECT NoteId FROM result WHERE code = '');
SELECT CASE code WHEN '' THEN 0 ELSE 1 END AS OkStaus, code AS StatusErrorcode FROM result;
DROP TABLE result;
