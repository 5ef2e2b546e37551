/*
 * Minimal logger. Each level method writes one line of local time, level and message to standard
 * error, and when an exception is given, its full text follows on the next lines.
 */
using System;

namespace Mellatec.Trace.ServerSide
{
    /// <summary>
    /// Server-side log, written to standard error.
    /// </summary>
    public static class Instance
    {
        public static void Info(string message)
        {
            Write("INFO", message, null);
        }

        public static void Warn(string message)
        {
            Write("WARN", message, null);
        }

        public static void Error(string message, Exception ex)
        {
            Write("ERROR", message, ex);
        }

        public static void Fatal(string message, Exception ex)
        {
            Write("FATAL", message, ex);
        }

        private static void Write(string level, string message, Exception ex)
        {
            // The exception's ToString includes its type, message, stack trace and inner
            // exceptions.
            Console.Error.WriteLine("{0:yyyy-MM-dd HH:mm:ss} {1} {2}{3}", DateTime.Now, level, message, ex == null ? string.Empty : Environment.NewLine + ex);
        }
    }
}
