/*
 * Converts database values, treating null and DBNull alike: GetGuid returns Guid.Empty for them
 * and GetLongNull returns null.
 */
using System;

namespace Mellatec.Utilities.Helpers
{
    public static class DataTypeHelper
    {
        public static Guid GetGuid(object value)
        {
            // Text that is not a valid Guid throws FormatException.
            return value == null || value is DBNull ? Guid.Empty : value is Guid guid ? guid : Guid.Parse(value.ToString());
        }

        public static long? GetLongNull(object value)
        {
            return value == null || value is DBNull ? (long?)null : Convert.ToInt64(value);
        }
    }
}
