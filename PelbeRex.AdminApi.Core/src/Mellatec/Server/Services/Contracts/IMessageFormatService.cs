/*
 * Supplies the message formats that MellatecException reads its coded text from.
 */
using System.Collections.Generic;
using Mellatec.Api.Domain;

namespace Mellatec.Server.Services.Contracts
{
    public interface IMessageFormatService
    {
        List<MessageFormat> GetMessageFormats();
    }
}
