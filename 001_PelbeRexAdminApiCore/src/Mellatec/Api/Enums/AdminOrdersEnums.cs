namespace Mellatec.Api.Enums
{
    public enum MailClass
    {
        OverseasBoxPickVerificationCode = 1
    }

    public enum StockOperationStep
    {
        Sign = 1
    }
}
