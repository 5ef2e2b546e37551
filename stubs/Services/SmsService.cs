// Stand-in for the SMS gateway behind Mellatec.Server.Services.Contracts.ISmsService: it records
// each message it is asked to send and writes it to the log.
using System.Collections.Concurrent;
using Mellatec.Server.Services.Contracts;
using Mellatec.Trace.ServerSide;

namespace Mellatec.Server.Services
{
    public class SmsService : ISmsService
    {
        public static readonly ConcurrentQueue<string> Sent = new ConcurrentQueue<string>();

        public void SendSms(int frontWebsiteId, string mobile, string text, bool isVoice)
        {
            var sms = mobile + " (website " + frontWebsiteId + "): " + text;
            Sent.Enqueue(sms);
            Instance.Info("SMS " + sms);
        }
    }
}
