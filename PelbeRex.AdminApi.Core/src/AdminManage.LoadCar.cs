/*
 * Moves the picking hand-over tied to a transnational order into a confirmed state. The order's
 * 首次交接 operation record gives, through its BusinessId, the UniqueId of the hand-over. If either
 * row is missing, or the hand-over is already Finished, ConfrimException or AffirmHandover, the
 * method returns without writing. Unlike the scan methods, it has no catch, so database errors
 * reach the caller.
 */
using System;
using System.Linq;
using Mellatec.Data.SqlClient;

namespace PelbeRex.AdminApi.Core
{
    public partial class AdminManage
    {
        /// <summary>
        /// WMS交接单自动确认: the hand-over that first took the order is confirmed (as an exception
        /// when asked) if it is still open.
        /// </summary>
        public void AskAHandoverPickHandover(long transnationalId, bool isException, long userId, string userName, string language)
        {
            using (var db = new ErpEntities())
            {
                var check = db.TransnationalOrderOperationRecords.FirstOrDefault(p => p.TransnationalId == transnationalId && p.TypeId == (byte)TransnationalOrderOperationType.首次交接);
                var handOver = check == null ? null : db.TransnationalOrder2PickingHandOvers.FirstOrDefault(p => p.UniqueId == check.BusinessId);
                if (handOver == null || handOver.StatuId == (byte)PickingHandOverStatus.Finished || handOver.StatuId == (byte)PickingHandOverStatus.ConfrimException || handOver.StatuId == (byte)PickingHandOverStatus.AffirmHandover)
                {
                    return;
                }
                handOver.StatuId = (byte)(isException ? PickingHandOverStatus.ConfrimException : PickingHandOverStatus.AffirmHandover);
                db.SaveChanges();
            }
        }
    }
}
