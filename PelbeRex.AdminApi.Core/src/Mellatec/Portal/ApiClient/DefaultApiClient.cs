using System;
using System.Configuration;
using System.Net;
using System.Text;
using Mellatec.Api;
using Mellatec.Portal.Model.Enums;
using Newtonsoft.Json;

namespace Mellatec.Portal.ApiClient
{
    public enum AccessType
    {
        Http = 1
    }

    /// <summary>
    /// Posts a request as JSON to ApiName on the host of the given API and reads the JSON answer.
    /// The WMS host is the WmsApiUrl setting.
    /// </summary>
    public static class DefaultApiClient
    {
        private static string wmsApiUrl;

        public static string WmsApiUrl
        {
            get
            {
                return wmsApiUrl ?? ConfigurationManager.AppSettings["WmsApiUrl"];
            }
            set
            {
                wmsApiUrl = value;
            }
        }

        public static TResp DoPostResult<TResp, TReq>(TReq req, AccessType accessType, ApiType apiType) where TReq : MellatecRequest
        {
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                var answer = client.UploadString(new Uri(new Uri(WmsApiUrl), req.ApiName), JsonConvert.SerializeObject(req));
                return JsonConvert.DeserializeObject<TResp>(answer);
            }
        }
    }
}
