/*
 * VerificationReq reads the secret from PassportEntities only when App_Key parses as a Guid. An
 * unparsable key, an unknown or deleted application, and a wrong sign all end in the same 403
 * MellatecException. Sign is static, so it can also produce a sign for any string on its own.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Mellatec.Api;
using Mellatec.Data.Passport.SqlClient;

namespace Mellatec.Portal.ApiClient.Helpers
{
    /// <summary>
    /// Checks a request's sign: the lowercase hex MD5 of App_Key + UniqueId + Language + the
    /// secret of the application named by App_Key.
    /// </summary>
    public class SignUtils<T> where T : MellatecRequest
    {
        private readonly T request;

        public SignUtils(T request)
        {
            this.request = request;
        }

        public void VerificationReq(string sign)
        {
            string secret = null;
            if (Guid.TryParse(request.App_Key, out var appKey))
            {
                using (var ctx = new PassportEntities())
                {
                    secret = ctx.Applications.Where(p => p.UniqueId == appKey && p.DeletionStateCode == (int)DeleteState.UnDelete).Select(p => p.Secret).FirstOrDefault();
                }
            }
            // The comparison is ordinal and case-sensitive, so a sign sent in uppercase hex fails.
            if (secret == null || !string.Equals(Sign(request.App_Key + request.UniqueId + request.Language + secret), sign, StringComparison.Ordinal))
            {
                throw new MellatecException("403", "Invalid sign");
            }
        }

        public static string Sign(string text)
        {
            using (var md5 = MD5.Create())
            {
                // "x2" writes two lowercase hex digits per byte, giving 32 characters for the 16
                // bytes of MD5.
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
            }
        }
    }
}
