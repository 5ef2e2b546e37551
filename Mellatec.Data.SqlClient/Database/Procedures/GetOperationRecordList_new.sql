-- The operation log of warehouse @WarehouseId, of type @TypeId and box type @BoxTypeId (0: any),
-- operated between the days @DateFrom and @DateTo (NULL: open), newest first. The type names are
-- Base_Dictionary type 181.
SELECT r.ID, r.OperationOn, r.OperationByName, IFNULL(d.CnName, r.OperationTypeId) AS typeName, r.ExecutedOn, r.Remark
FROM LogisticsOperationRecords r
LEFT JOIN Base_Dictionary d ON d.Type = 181 AND d.Value = r.OperationTypeId
WHERE r.WarehouseId = @WarehouseId
  AND (@TypeId = 0 OR r.OperationTypeId = @TypeId)
  AND (@BoxTypeId = 0 OR r.BoxTypeId = @BoxTypeId)
  AND (@DateFrom IS NULL OR date(r.OperationOn) >= date(@DateFrom))
  AND (@DateTo IS NULL OR date(r.OperationOn) <= date(@DateTo))
ORDER BY r.OperationOn DESC;
