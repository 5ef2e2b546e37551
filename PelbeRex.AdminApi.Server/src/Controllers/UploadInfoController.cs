/*
 * Accepts a tools upload over POST and returns the result of ToolsManage.Upload for the body
 * unchanged, on a plain ApiController with no auth filter, signature check or exception handling
 * of its own.
 */
using System.Net.Http;
using System.Web;
using System.Web.Http;

using PelbeRex.AdminApi.Core;
using Mellatec.Api.Request.Tools;
using Mellatec.Api.Response.Tools;

namespace PelbeRex.AdminApi.Server.Controllers
{
    /// <summary>
    /// UploadInfoController
    /// </summary>
    public class UploadInfoController : ApiController
    {
        /// <summary>
        /// 上传
        /// </summary>
        /// <param name="value"></param>
        /// <returns>UploadInfoResponse</returns>
        public UploadInfoResponse Post([FromBody] UploadInfoRequest value)
        {
            return ToolsManage.Upload(value);
        }
    }
}
