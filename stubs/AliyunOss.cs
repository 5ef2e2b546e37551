// Stands in for Aliyun.OSS (the Aliyun OSS SDK's OssClient): objects are written to and deleted
// from a local folder, App_Data/oss/<bucket>/<key> under the application's base directory.
using System;
using System.IO;

namespace Aliyun.OSS
{
    public class OssClient
    {
        public OssClient(string endpoint, string accessKeyId, string accessKeySecret, string securityToken)
        {
        }

        public static string Root => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "oss");

        public void PutObject(string bucketName, string key, Stream content)
        {
            var path = Path.Combine(Root, bucketName, key);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var file = File.Create(path))
            {
                content.CopyTo(file);
            }
        }

        public void DeleteObject(string bucketName, string key)
        {
            File.Delete(Path.Combine(Root, bucketName, key));
        }
    }
}
