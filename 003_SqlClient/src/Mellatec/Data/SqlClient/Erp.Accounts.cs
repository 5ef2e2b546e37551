using System;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity.Core.Objects;

namespace Mellatec.Data.SqlClient
{
    public partial class ErpEntities
    {
        public ObjectSet<CustomersProspective> CustomersProspectives => CreateSet<CustomersProspective>();

        public ObjectSet<Base_Dictionary> Base_Dictionary => CreateSet<Base_Dictionary>();

        public ObjectSet<AbroadTransportationRoute> AbroadTransportationRoutes => CreateSet<AbroadTransportationRoute>();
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
        [Key]
        public Guid UniqueId { get; set; }
        public int Type { get; set; }
        public int DataIndex { get; set; }
        public int? Value { get; set; }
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
}
