using System;
using System.Linq;

namespace PelbeRex.Wms.Core
{
    public static class AmountCurrencyConvert
    {
        private static readonly string[] WholeCurrencies = { "KHR", "VND", "IDR", "LAK", "MMK" };

        /// <summary>
        /// The amount rounded to the smallest unit of the currency.
        /// </summary>
        public static decimal UnitPrice(decimal amount, string currencyCode)
        {
            return Math.Round(amount, WholeCurrencies.Contains(currencyCode) ? 0 : 2, MidpointRounding.AwayFromZero);
        }
    }
}
