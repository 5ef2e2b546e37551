/*
 * Contract for reading the exchange rate between two currencies, by level, direction and language.
 */
using Mellatec.Api.Domain;
using Mellatec.Api.Enums;

namespace Mellatec.Basic.Contracts
{
    public interface IBasicService
    {
        ExchangeRate GetExchangeRate(ExchangeRateLevels level, ExchangeDirections direction, string from, string to, string language);
    }
}
