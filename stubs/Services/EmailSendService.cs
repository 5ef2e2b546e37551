// Stand-in for the mail service behind Mellatec.Server.Services.Contracts.IEmailSendService: it
// answers a template with a plain text of its mail class and writes each mail it is asked to send
// to the log.
using System.Collections.Generic;
using Mellatec.Api.Domain;
using Mellatec.Api.Enums;
using Mellatec.Server.Services.Contracts;
using Mellatec.Trace.ServerSide;

namespace Mellatec.Server.Services
{
    public class EmailSendService : IEmailSendService
    {
        private static readonly Dictionary<MailClass, string> Templates = new Dictionary<MailClass, string>
        {
            { MailClass.SMS_UPDATEARRIVETIME, "Your parcel could not be delivered and is back at the warehouse. Call {phone} to arrange a new delivery." }
        };

        public Mail GetTemplate(int frontWebsiteId, MailClass mailClass, string language)
        {
            return new Mail { HtmlMsg = Templates[mailClass], Website = new FrontWebsite { WebsiteId = frontWebsiteId } };
        }

        public Mail GetMobileTemplate(int frontWebsiteId, MailClass mailClass, string language)
        {
            return GetTemplate(frontWebsiteId, mailClass, language);
        }

        public void SendMail(Mail mail)
        {
            Instance.Info("Mail " + mail.HtmlMsg);
        }
    }
}
