using System;
using System.Linq;
using System.Reflection;
using Mellatec.Api.Enums;

namespace PelbeRex.AdminApi.Core
{
    public static class EnumExtensions
    {
        /// <summary>
        /// The member's name in the language (EN English, else Chinese) from its Text attribute,
        /// else the member's name, or the number for a value no member has.
        /// </summary>
        public static string L(this Enum value, string language)
        {
            var text = value.GetType().GetFields(BindingFlags.Public | BindingFlags.Static)
                .Where(f => Equals(f.GetValue(null), value))
                .Select(f => f.GetCustomAttribute<TextAttribute>())
                .FirstOrDefault(a => a != null);
            if (text == null)
            {
                return value.ToString();
            }
            return string.Equals(language, "EN", StringComparison.OrdinalIgnoreCase) ? text.En : text.Cn;
        }

        public static int ToInt(this Enum value)
        {
            return Convert.ToInt32(value);
        }
    }
}
