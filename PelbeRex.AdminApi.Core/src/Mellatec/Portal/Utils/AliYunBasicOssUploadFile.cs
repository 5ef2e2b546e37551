using Mellatec.Api.Enums;
using PelbeRex.AdminApi.Core;

namespace Mellatec.Portal.Utils
{
    /// <summary>
    /// The OSS address of an image of a catalog: a key gets the bucket's address, a URL stays as it is.
    /// </summary>
    public class AliYunBasicOssUploadFile
    {
        public AliYunBasicOssUploadFile(CatalogType catalog)
        {
        }

        public string GetOssUrl(string img)
        {
            return OssConfig.GetOssUrl(img);
        }
    }
}
