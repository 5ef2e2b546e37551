namespace Mellatec.Web.Http
{
    /// <summary>
    /// The controllers' log, written to standard error.
    /// </summary>
    public class LoggerInstance
    {
        private static readonly LoggerInstance Instance = new LoggerInstance();

        public static LoggerInstance Logger()
        {
            return Instance;
        }

        public void Info(string message)
        {
            Mellatec.Trace.ServerSide.Instance.Info(message);
        }
    }
}
