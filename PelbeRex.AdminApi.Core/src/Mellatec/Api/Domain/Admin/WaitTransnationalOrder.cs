/*
 * Carry rows of orders waiting for transnational handling, plus a count per pick-up type. They
 * have no behaviour.
 */
using System;

namespace Mellatec.Api.Domain.Admin
{
    public class WaitTransnationalOrder
    {
        public Guid UniqueId { get; set; }
        public string OrderNo { get; set; }
        public string CustomerCode { get; set; }
        public string Mobile { get; set; }
        public string PickUpPerson { get; set; }
        public string LoadCarPerson { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// StatuId is the numeric code and Status holds text. Nothing here keeps the two in step.
        /// </summary>
        public byte StatuId { get; set; }
        public int WarehouseId { get; set; }
        public string WarehouseName { get; set; }
        public string PickUpType { get; set; }
        public DateTime CreatedOn { get; set; }
        public int RemindCount { get; set; }
        /// <summary>
        /// Null when no reminder time has been recorded.
        /// </summary>
        public DateTime? LastRemindTime { get; set; }
    }

    public class AdminPickUpType
    {
        public string PickUpType { get; set; }
        public int Count { get; set; }
    }
}
