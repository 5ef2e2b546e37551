using System;

namespace Mellatec.Api.Eto
{
    /// <summary>
    /// Message asking the fee service to charge the transfer cards named in StatusNodeValue.
    /// </summary>
    public class CreateFeeServiceEto
    {
        public string SourceType { get; set; }
        public byte StatusNodeType { get; set; }
        public CreateFeeServiceStatusNodeValueObjectEto StatusNodeValue { get; set; }
        public DateTime CreatedOn { get; set; }
    }

    public class CreateFeeServiceStatusNodeValueObjectEto
    {
        public string ValueString { get; set; }
    }

    public enum CreateFeeServiceStatusNodeEnums
    {
        后台APP扫描入库 = 1
    }
}
