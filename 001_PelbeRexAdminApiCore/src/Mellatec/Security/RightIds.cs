namespace Mellatec.Security
{
    /// <summary>
    /// Right ids (Passport User2Rights.RightId) that the code names.
    /// </summary>
    public static class RightIds
    {
        public const int Transfered = 45;
        public const int TransferedDelete = 46;
    }
}
