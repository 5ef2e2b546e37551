namespace Mellatec.Security
{
    /// <summary>
    /// Right ids (Passport User2Rights.RightId) that the code names.
    /// </summary>
    public static class RightIds
    {
        public const int ExpressInquiries = 36;
        public const int BillEnquiries = 37;
        public const int Transfered = 45;
        public const int TransferedDelete = 46;
        public const int TransferConfirmation = 48;
        public const int TransferConfirmCarView = 49;
        public const int Transferd = 50;
    }
}
