/*
 * Uploads and deletes objects in one Alibaba Cloud OSS bucket using temporary credentials rather
 * than a fixed key. The constructor takes a key id, secret and security token from the shared
 * center cache and builds one OssClient for the instance. GetResponseForCache makes an STS
 * AssumeRole call only when the cache entry is missing. The credentials are cached for 3500
 * seconds, so the entry expires 100 seconds before the 3600-second role session does.
 */
using Aliyun.Acs.Core;
using Aliyun.Acs.Core.Auth.Sts;
using Aliyun.Acs.Core.Profile;
using Aliyun.OSS;
using System;
using Mellatec;
using System.IO;
using Mellatec.Data.SqlClient;
using System.Runtime.Serialization;
using Mellatec.Server.Services.Contracts;

namespace PelbeRex.AdminApi.Core
{
    public class AliYunOssManage
    {
        /// <summary>
        /// Built once per instance from whatever credentials the cache held at construction; the
        /// instance does not rebuild it when those credentials later expire.
        /// </summary>
        OssClient ossClient; 
        public AliYunOssManage()
        {
            var tokenResponse = GetResponseForCache();
            ossClient = new OssClient("oss-ap-southeast-1.aliyuncs.com", tokenResponse.KeyId, tokenResponse.KeySecret, tokenResponse.Token);
        }
        /// <summary>
        /// 删除文件对象
        /// </summary>
        public void DeleteObject(string key)
        {
            try
            {
                ossClient.DeleteObject("lodaweb", key);
            }catch(Exception ex)
            {

                throw new Exception(ex.Message, ex);
            }
            
        }
        /// <summary>
        /// 上传图片到OSS
        /// </summary>
        public string PutObjectGetUrl(long customerId, string base64str)
        {
            try
            {
                // Expects a data URL such as "data:image/png;base64,AAAA"; only the text after the
                // first comma is decoded, and input without a comma makes parts[1] throw.
                string[] parts = base64str.Split(',');
                byte[] imageBytes = Convert.FromBase64String(parts[1]);

                string savePath = $"DeliveryOrder/{customerId}/";
                // Each upload gets a new GUID name, so repeated uploads for the same customer do
                // not overwrite one another; the .png extension is fixed whatever the decoded
                // bytes hold.
                string fileName = Guid.NewGuid().ToString() + ".png";
                MemoryStream stream = new MemoryStream(imageBytes);
                ossClient.PutObject("lodaweb", savePath + fileName, stream);
                // The URL is built from the same key given to PutObject, for example
                // DeliveryOrder/42/{guid}.png for customer 42.
                return OssConfig.GetOssUrl($"{savePath}{fileName}");
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// 获取token
        /// </summary>
        private AssumeRoleResponse GetAccessToken()
        {
            try
            {
                IClientProfile profile = DefaultProfile.GetProfile("ap-southeast-1", "<access-key-id>", "<access-key-secret>");
                DefaultAcsClient client = new DefaultAcsClient(profile);
                AssumeRoleRequest request = new AssumeRoleRequest();
                request.AcceptFormat = Aliyun.Acs.Core.Http.FormatType.JSON;
                request.RoleArn = "acs:ram::<account-id>:role/lodaweboss";
                request.RoleSessionName = "lodaweboss";
                // One-hour session; GetResponseForCache keeps the result for only 3500 seconds.
                request.DurationSeconds = 3600;
                return client.GetAcsResponse(request);
            }
            catch(Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }

           
        }
        /// <summary>
        /// 从缓存中获取Oss Token信息（自动获取续期）
        /// </summary>
        OssTokenResponse GetResponseForCache()
        {
            string cacheKey = "LODAWEB_OSS";
            var cacheService = Mellatec.Kernel.GetService<ICenterCacheService>();
            // Check then set: two callers that both miss the key each request their own token, and
            // the later SetObject replaces the earlier one.
            if (!cacheService.Contains(cacheKey))
            {
                var tokenDto = GetAccessToken();
                var response = new OssTokenResponse()
                {
                    KeyId = tokenDto.Credentials.AccessKeyId,
                     KeySecret = tokenDto.Credentials.AccessKeySecret,
                     Token = tokenDto.Credentials.SecurityToken
                };
                cacheService.SetObject(cacheKey, response, DateTime.Now.AddSeconds(3500));
            }
            // Returns the copy read back from the cache, not the local response object built
            // above.
            return cacheService.GetObject<OssTokenResponse>(cacheKey);



        }
    }
    /// <summary>
    ///  OSS Token信息
    /// </summary>
    [Serializable]
    [DataContract]
    public class OssTokenResponse
    {
        /// <summary>
        /// The [DataMember] marks let the cache service serialize the three credential values as a
        /// data contract.
        /// </summary>
        [DataMember]
        public string KeyId { get; set; }
        [DataMember]
        public string KeySecret { get; set; }
        [DataMember]
        public string Token { get; set; }
    }
}
