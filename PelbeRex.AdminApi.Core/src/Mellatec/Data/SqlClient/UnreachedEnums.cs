/*
 * Named enum values for the data layer. SystemCode is backed by short, and AbroadConstract and
 * AdminAPPCode by byte, so casts to those types keep their values.
 */
namespace Mellatec.Data.SqlClient
{
    public enum SystemCode : short
    {
        System = 255
    }

    public enum CommonStatus
    {
        NotFoundForThisAbroadBox = 1,
        NotFoundForThisBox = 2
    }

    public enum AbroadConstract : byte
    {
        YouAfrica = 1
    }

    public enum AdminAPPCode : byte
    {
        Success = 1,
        ReScanCollectionLoading = 2,
        ProErorUnknown = 3
    }

    public enum ProcessingOrderTypeEnum
    {
        FiniCollecting = 2
    }
}
