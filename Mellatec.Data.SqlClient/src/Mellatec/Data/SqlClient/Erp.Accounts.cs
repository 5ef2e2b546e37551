/*
 * Declares ErpEntities sets and row classes for prospective customers, a dictionary with several
 * name columns, transport routes, stock statuses, companies and SMS device records. Guid keys are
 * assigned by callers, since DB.MapSets marks all Guid properties as not generated. Single byte
 * and long keys follow EF's conventions. Company2CompanyType has a two-column key and SmsDevInfo a
 * string key.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.Core.Objects;

namespace Mellatec.Data.SqlClient
{
    public partial class ErpEntities
    {
        public ObjectSet<CustomersProspective> CustomersProspectives => CreateSet<CustomersProspective>();

        public ObjectSet<Base_Dictionary> Base_Dictionary => CreateSet<Base_Dictionary>();

        public ObjectSet<AbroadTransportationRoute> AbroadTransportationRoutes => CreateSet<AbroadTransportationRoute>();

        public ObjectSet<InStockStatus> InStockStatus => CreateSet<InStockStatus>();

        public ObjectSet<Company> Companies => CreateSet<Company>();

        public ObjectSet<Company2CompanyType> Company2CompanyTypes => CreateSet<Company2CompanyType>();

        public ObjectSet<SmsDevInfo> SmsDevInfos => CreateSet<SmsDevInfo>();

        public ObjectSet<SmsRecord> SmsRecords => CreateSet<SmsRecord>();
    }

    public class CustomersProspective
    {
        [Key]
        public Guid ID { get; set; }
        public string CustomerName { get; set; }
        public string Mobile { get; set; }
        public byte CustomerType { get; set; }
        public string WorkingType { get; set; }
        public int? OperatorId { get; set; }
        public string OperatorName { get; set; }
    }

    public class Base_Dictionary
    {
        /// <summary>
        /// The caller sets this Guid key. Type and DataIndex are plain ints beside the six name
        /// columns.
        /// </summary>
        [Key]
        public Guid UniqueId { get; set; }
        public int Type { get; set; }
        public int DataIndex { get; set; }
        public int? Value { get; set; }
        public string Code { get; set; }
        public string CnName { get; set; }
        public string EnName { get; set; }
        public string VNName { get; set; }
        public string THName { get; set; }
        public string IDName { get; set; }
        public string KHName { get; set; }
    }

    public class AbroadTransportationRoute
    {
        [Key]
        public Guid UniqueId { get; set; }
        public string RouteName { get; set; }
        public string RouteCnName { get; set; }
        public string RouteEnName { get; set; }
        public int WebsiteId { get; set; }
        public int DeletionStateCode { get; set; }
        public bool IsSelf { get; set; }
    }

    public class InStockStatus
    {
        /// <summary>
        /// A single byte key, left to EF's conventions, since no DatabaseGenerated attribute
        /// overrides them.
        /// </summary>
        [Key]
        public byte ID { get; set; }
        public string CnName { get; set; }
        public byte DeletionStateCode { get; set; }
    }

    public class Company
    {
        /// <summary>
        /// A single long key with no attribute, so EF's identity convention leaves it out of
        /// INSERTs and reads it back after SaveChanges.
        /// </summary>
        [Key]
        public long CompanyId { get; set; }
        public string CnName { get; set; }
        public byte DeletionStateCode { get; set; }
    }

    public class Company2CompanyType
    {
        /// <summary>
        /// Column(Order) sets the key order, CompanyId first and then TypeId, which EF needs to
        /// build a composite key. EF does not treat composite keys as generated, so both values
        /// must be supplied.
        /// </summary>
        [Key, Column(Order = 0)]
        public long CompanyId { get; set; }
        [Key, Column(Order = 1)]
        public int TypeId { get; set; }
    }

    public class SmsDevInfo
    {
        /// <summary>
        /// EF never generates a string key, so ICCID must be set, and unique, before saving.
        /// </summary>
        [Key]
        public string ICCID { get; set; }
        public string IMSI { get; set; }
        public string SCode { get; set; }
        public string SIMNum { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime ModifiedOn { get; set; }
    }

    public class SmsRecord
    {
        [Key]
        public Guid Id { get; set; }
        /// <summary>
        /// Repeats ICCID, IMSI and SCode as plain columns. No navigation ties a record to an
        /// SmsDevInfo row, so EF checks no link between them.
        /// </summary>
        public string ICCID { get; set; }
        public string IMSI { get; set; }
        public string SCode { get; set; }
        public string SendNumber { get; set; }
        public DateTime SendDate { get; set; }
        public string Content { get; set; }
        public long? UserId { get; set; }
        public DateTime CreatedOn { get; set; }
    }
}
