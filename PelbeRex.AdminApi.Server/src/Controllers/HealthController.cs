/*
 * Exposes GET /health to anonymous callers and returns whatever HealthCheckExecutor.Execute
 * produces for this controller.
 */
using Mellatec.Web.Http.HealthCheck;
using System.Web.Http;

namespace PelbeRex.AdminApi.Server.Controllers
{
    [RoutePrefix("health")]
    public class HealthController : ApiController
    {
        [Route("")]
        [HttpGet]
        [AllowAnonymous]
        public IHttpActionResult Get()
        {
            return HealthCheckExecutor.Execute(this);
        }
    }
}
