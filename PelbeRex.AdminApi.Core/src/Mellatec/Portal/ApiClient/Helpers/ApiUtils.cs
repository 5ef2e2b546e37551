using System;

namespace Mellatec.Portal.ApiClient.Helpers
{
    public static class ApiUtils
    {
        /// <summary>
        /// The response that reports an exception: a coded MellatecException gives its code and
        /// formatted text, any other exception "500" and its message.
        /// </summary>
        public static T FollowException<T>(this Exception ex) where T : class, new()
        {
            Mellatec.Trace.ServerSide.Instance.Error(ex.Message, ex);
            var result = new T();
            if (result is MellatecResponse response)
            {
                var coded = ex as MellatecException;
                response.ErrCode = coded?.ErrorCode ?? "500";
                response.ErrMsg = ex.Message;
            }
            return result;
        }
    }
}
