/*
 * Business exception in three forms: plain text, text with a code, or coded. In the coded form,
 * the text is looked up lazily the first time Message is read and filled with Args. That lookup
 * needs an IMessageFormatService registered in Kernel, and any failure there falls back to the
 * bare code.
 */
using System;
using System.Linq;
using Mellatec.Server.Services.Contracts;

namespace Mellatec
{
    /// <summary>
    /// A business error. The coded form (a, b, c) takes its text from the message formats in the
    /// caller's language.
    /// </summary>
    public class MellatecException : Exception
    {
        public MellatecException(string message) : base(message)
        {
        }

        public MellatecException(string code, string message) : base(message)
        {
            ErrorCode = code;
        }

        /// <summary>
        /// E.g. (100, 120, 5, "en") gives ErrorCode "100.120.5", which is also the fallback text. A
        /// null args array becomes an empty array.
        /// </summary>
        public MellatecException(int system, int module, int code, string language, params object[] args)
            : base(string.Format("{0}.{1}.{2}", system, module, code))
        {
            ErrorCode = base.Message;
            Language = language;
            Args = args ?? new object[0];
            Coded = true;
        }

        public string ErrorCode { get; }

        public string Language { get; }

        public object[] Args { get; }

        public bool Coded { get; }

        /// <summary>
        /// Caches the formatted text so the format table is read at most once per exception in
        /// single-threaded use. It is not locked, so concurrent first reads may each format it.
        /// </summary>
        private string message;

        /// <summary>
        /// The coded form's text, looked up once.
        /// </summary>
        public override string Message => message ?? (message = Format());

        private string Format()
        {
            if (!Coded)
            {
                return base.Message;
            }
            try
            {
                var format = Kernel.GetService<IMessageFormatService>().GetMessageFormats().FirstOrDefault(p => p.Code == ErrorCode);
                var text = format?.GetFormat(Language);
                // A missing or empty format yields the bare code. A format with more placeholders
                // than Args throws FormatException, which the catch below turns into the code.
                return string.IsNullOrEmpty(text) ? ErrorCode : string.Format(text, Args);
            }
            catch (Exception)
            {
                return ErrorCode;
            }
        }
    }
}
