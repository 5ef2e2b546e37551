-- Records the charge state @StateId (1 collected, 2 released) of the mall package behind @ExpressNo.
INSERT INTO ChargeStates (ExpressNo, StateId, OperUserId, OperUserName, ModifiedOn)
VALUES (@ExpressNo, @StateId, @OperUserId, @OperUserName, datetime('now', 'localtime'))
ON CONFLICT(ExpressNo) DO UPDATE SET StateId = excluded.StateId, OperUserId = excluded.OperUserId, OperUserName = excluded.OperUserName,
    ModifiedOn = excluded.ModifiedOn;
