/*
 * Serializes any object to JSON with Json.NET's default settings.
 */
using Newtonsoft.Json;

namespace Mellatec.Utilities.Helpers
{
    public static class NewtonsoftJsonHelper
    {
        public static string ObjectToJSON(object value)
        {
            return JsonConvert.SerializeObject(value);
        }
    }
}
