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

    /// <summary>
    /// Module and code numbers of the common messages (MessageFormats "300.m.c").
    /// </summary>
    public static class LangModule
    {
        public const int Common = 100;
    }

    public enum CommonLangCode
    {
        OrderNotExist = 1
    }

    /// <summary>
    /// TransnationalOrderOperationRecords.TypeId (the value table of ExpressOrderStatusEnum).
    /// </summary>
    public enum OperationType
    {
        Arrive = 8
    }
}
