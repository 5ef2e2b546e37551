/*
 * Exposes a POST endpoint that hands the computer-check request body straight to
 * ToolsManage.CheckComputer and returns its response, on a plain ApiController with no auth filter
 * or signature check.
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
    /// CheckComputerController
    /// </summary>
    public class CheckComputerController : ApiController
    {
        /// <summary>
        /// 检查电脑
        /// </summary>
        /// <param name="value"></param>
        /// <returns>CheckComputerResponse</returns>
        public CheckComputerResponse Post([FromBody] CheckComputerRequest value)
        {
            return ToolsManage.CheckComputer(value);
        }
    }
}
