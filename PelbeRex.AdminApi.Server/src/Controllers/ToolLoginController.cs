/*
 * Exposes a tools login endpoint over POST that passes the request body to ToolsManage.Login and
 * returns its response unchanged, with no auth filter, signature check or exception handling in
 * the controller.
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
    /// ToolLoginController
    /// </summary>
    public class ToolLoginController : ApiController
    {
        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="value"></param>
        /// <returns>ToolsLoginResponse</returns>
        public ToolsLoginResponse Post([FromBody] ToolsLoginRequest value)
        {
            return ToolsManage.Login(value);
        }
    }
}
