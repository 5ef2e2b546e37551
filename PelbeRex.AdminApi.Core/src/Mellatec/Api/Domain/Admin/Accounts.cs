/*
 * Plain data holders: one for a byte status id with its name, and one for a company with its name
 * and three pinyin text fields.
 */
namespace Mellatec.Api.Domain.Admin
{
    public class Status
    {
        public byte StatusId { get; set; }
        public string StatusName { get; set; }
    }

    public class Company
    {
        public long CompanyId { get; set; }
        public string CompanyName { get; set; }
        public string AllPinYin { get; set; }
        public string FirstPinYin { get; set; }
        public string OnePinYin { get; set; }
    }
}
