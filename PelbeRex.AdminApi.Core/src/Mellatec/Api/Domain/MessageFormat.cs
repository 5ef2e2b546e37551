/*
 * Holds one coded message in each language, and GetFormat picks the text for a language code.
 */
namespace Mellatec.Api.Domain
{
    /// <summary>
    /// The text of a coded message in each language.
    /// </summary>
    public class MessageFormat
    {
        public string Code { get; set; }
        public string CnFormat { get; set; }
        public string EnFormat { get; set; }
        public string ThFormat { get; set; }
        public string KhFormat { get; set; }
        public string VnFormat { get; set; }
        public string IdFormat { get; set; }
        public string PEFormat { get; set; }

        /// <summary>
        /// May return null when the chosen language's format was never set, because no fallback to
        /// English happens after the choice.
        /// </summary>
        public string GetFormat(string language)
        {
            // A null language is treated as empty, and ToUpper makes matching case-insensitive.
            // For example, "th" gives ThFormat, while "EN", "fr" or null fall to EnFormat.
            switch ((language ?? string.Empty).ToUpper())
            {
                case "CN":
                    return CnFormat;
                case "TH":
                    return ThFormat;
                case "KH":
                    return KhFormat;
                case "VN":
                    return VnFormat;
                case "ID":
                    return IdFormat;
                case "PE":
                    return PEFormat;
                default:
                    return EnFormat;
            }
        }
    }
}
