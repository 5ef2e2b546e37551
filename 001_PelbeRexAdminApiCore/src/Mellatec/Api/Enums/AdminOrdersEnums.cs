namespace Mellatec.Api.Enums
{
    public enum MailClass
    {
        OverseasBoxPickVerificationCode = 1,
        SMS_UPDATEARRIVETIME = 2
    }

    public enum StockOperationStep
    {
        Sign = 1
    }
}
