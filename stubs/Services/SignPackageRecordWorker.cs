// Stand-in for the worker outside this program that takes the express sign records pushed to the
// SignPackageRecord cache list and stores them in PackageSignRecords, once a second.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Caching;
using System.Threading;
using Mellatec.Api.Domain.Express;
using Mellatec.Data.SqlClient;
using Mellatec.Trace.ServerSide;

namespace Mellatec.Server.Services
{
    public static class SignPackageRecordWorker
    {
        private static Timer timer;

        public static void Start()
        {
            if (timer == null)
            {
                timer = new Timer(state => Drain(), null, 1000, 1000);
            }
        }

        private static void Drain()
        {
            try
            {
                List<object> records;
                lock (MemoryCache.Default)
                {
                    records = MemoryCache.Default.Remove("SignPackageRecord") as List<object>;
                }
                if (records == null)
                {
                    return;
                }
                using (var db = new ErpEntities())
                {
                    foreach (SignPackageRecord record in Enumerable.Reverse(records))
                    {
                        db.PackageSignRecords.AddObject(new PackageSignRecord { UniqueId = Guid.NewGuid(), ExpressNo = record.ExpressNo, CompanyId = record.CompanyId, WarehouseId = record.WarehouseId, UserId = record.UserId, UserName = record.UserName, OperationTime = record.OperationTime });
                    }
                    db.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                Instance.Error("Sign records not stored", ex);
            }
        }
    }
}
