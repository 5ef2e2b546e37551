-- The parcel numbered @MQ9, after its piece label.
SELECT ExpressStatuId, CustomerId, ExpressId FROM BusinessExpresses WHERE ExpressNo = @MQ9;
