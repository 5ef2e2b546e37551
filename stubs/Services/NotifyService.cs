// Stand-in for the notice service behind Mellatec.Server.Services.Contracts.INotifyService, which
// queues notices to customers' apps: it records each notice it is asked to queue and logs it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Mellatec.Api.Enums;
using Mellatec.Server.Services.Contracts;
using Mellatec.Trace.ServerSide;

namespace Mellatec.Server.Services
{
    public class NotifyService : INotifyService
    {
        public static readonly ConcurrentQueue<string> Sent = new ConcurrentQueue<string>();

        public void CreateNotificationTask(List<long> customerIds, Guid businessId, SendNoticeType type, params object[] args)
        {
            Record(type + " to " + string.Join(",", customerIds) + " for " + businessId, args);
        }

        public void CreateNotification(long customerId, SendNoticeType type, params object[] args)
        {
            Record(type + " to " + customerId, args);
        }

        private static void Record(string notice, object[] args)
        {
            notice += args.Length > 0 ? ": " + string.Join(", ", args) : string.Empty;
            Sent.Enqueue(notice);
            Instance.Info("Notice " + notice);
        }
    }
}
