/*
 * Holds fixed object storage settings and turns a stored object key into a public HTTPS URL on the
 * configured bucket.
 */
namespace PelbeRex.AdminApi.Core
{
    public class OssConfig
    {
        public const string RegionId = "ap-southeast-1";

        public const string Endpoint = "oss-ap-southeast-1.aliyuncs.com";
        public const string AccessKeyId = "YOUR_ACCESS_KEY_ID";
        public const string AccessKeySecret = "YOUR_ACCESS_KEY_SECRET";
        public const string BucketName = "example-bucket";
        public const string Style = "?x-oss-process=style/style";

        /// <summary>
        /// Null or empty keys return null, and any key that already contains "https:" is returned
        /// unchanged. Otherwise the key is appended after a slash to the host built from BucketName
        /// and Endpoint.
        /// </summary>
        public static string GetOssUrl(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return null;
            }

            if (key.IndexOf("https:") > -1)
            {
                return key;
            }

            return $"https://{BucketName}.{Endpoint}/{key}";
        }
    }
}
