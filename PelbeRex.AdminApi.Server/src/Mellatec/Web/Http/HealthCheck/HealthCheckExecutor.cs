/*
 * Answers a health probe with status, assembly name and server time. The controller's formatters
 * negotiate the content type.
 */
using System;
using System.Net;
using System.Web.Http;
using System.Web.Http.Results;

namespace Mellatec.Web.Http.HealthCheck
{
    public static class HealthCheckExecutor
    {
        public static IHttpActionResult Execute(ApiController controller)
        {
            var state = new
            {
                Status = "Healthy",
                Service = controller.GetType().Assembly.GetName().Name,
                ServerTime = DateTime.Now
            };
            // The status is always 200 OK, since the body is fixed and nothing is checked.
            return new NegotiatedContentResult<object>(HttpStatusCode.OK, state, controller);
        }
    }
}
