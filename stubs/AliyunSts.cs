// Stands in for the Aliyun Acs core SDK and its STS AssumeRole call (Aliyun.Acs.Core,
// Aliyun.Acs.Core.Profile, Aliyun.Acs.Core.Http, Aliyun.Acs.Core.Auth.Sts): AssumeRole hands back
// the profile's own key with a fresh security token.
using System;

namespace Aliyun.Acs.Core.Http
{
    public enum FormatType
    {
        XML,
        JSON
    }
}

namespace Aliyun.Acs.Core.Profile
{
    public interface IClientProfile
    {
        string AccessKeyId { get; }

        string AccessKeySecret { get; }
    }

    public class DefaultProfile : IClientProfile
    {
        public string AccessKeyId { get; private set; }

        public string AccessKeySecret { get; private set; }

        /// <summary>
        /// The stub ignores regionId, whereas the Aliyun SDK profile keeps the region for its
        /// requests.
        /// </summary>
        public static DefaultProfile GetProfile(string regionId, string accessKeyId, string accessKeySecret)
        {
            return new DefaultProfile { AccessKeyId = accessKeyId, AccessKeySecret = accessKeySecret };
        }
    }
}

namespace Aliyun.Acs.Core.Auth.Sts
{
    public class AssumeRoleRequest
    {
        public Aliyun.Acs.Core.Http.FormatType AcceptFormat { get; set; }

        public string RoleArn { get; set; }

        public string RoleSessionName { get; set; }

        public long DurationSeconds { get; set; }
    }

    public class AssumeRoleResponse
    {
        public AssumeRole_Credentials Credentials { get; set; }

        public class AssumeRole_Credentials
        {
            public string AccessKeyId { get; set; }

            public string AccessKeySecret { get; set; }

            public string SecurityToken { get; set; }
        }
    }
}

namespace Aliyun.Acs.Core
{
    using Aliyun.Acs.Core.Auth.Sts;
    using Aliyun.Acs.Core.Profile;

    public class DefaultAcsClient
    {
        private readonly IClientProfile profile;

        public DefaultAcsClient(IClientProfile profile)
        {
            this.profile = profile;
        }

        /// <summary>
        /// The stub ignores the request, including RoleArn and DurationSeconds, and returns the
        /// profile's own key. Aliyun STS would instead issue separate temporary keys that expire.
        /// </summary>
        public AssumeRoleResponse GetAcsResponse(AssumeRoleRequest request)
        {
            return new AssumeRoleResponse
            {
                Credentials = new AssumeRoleResponse.AssumeRole_Credentials
                {
                    AccessKeyId = profile.AccessKeyId,
                    AccessKeySecret = profile.AccessKeySecret,
                    SecurityToken = Guid.NewGuid().ToString("N")
                }
            };
        }
    }
}
