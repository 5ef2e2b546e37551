/*
 * Contract for customer notices: either one task for many customers tied to a business id, or one
 * notice for a single customer, each with format arguments.
 */
using System;
using System.Collections.Generic;
using Mellatec.Api.Enums;

namespace Mellatec.Server.Services.Contracts
{
    /// <summary>
    /// Queues notices to customers.
    /// </summary>
    public interface INotifyService
    {
        void CreateNotificationTask(List<long> customerIds, Guid businessId, SendNoticeType type, params object[] args);

        void CreateNotification(long customerId, SendNoticeType type, params object[] args);
    }
}
