/*
 * Contract for sending a text or voice message to a mobile number for a front website.
 */
namespace Mellatec.Server.Services.Contracts
{
    public interface ISmsService
    {
        void SendSms(int frontWebsiteId, string mobile, string text, bool isVoice);
    }
}
