/*
 * Registers WebApiConfig on an in-memory HttpServer and sends GET /health through an HttpClient
 * over it, with no network, expecting status 200 and a body containing Healthy.
 */
using System.Net;
using System.Net.Http;
using System.Web.Http;
using PelbeRex.AdminApi.Server;
using Xunit;

namespace PelbeRex.AdminApi.Tests
{
    public class HealthTests
    {
        [Fact]
        public void HealthAnswers200()
        {
            var config = new HttpConfiguration();
            WebApiConfig.Register(config);
            using (var client = new HttpClient(new HttpServer(config)))
            {
                var response = client.GetAsync("http://localhost/health").Result;
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                Assert.Contains("Healthy", response.Content.ReadAsStringAsync().Result);
            }
        }
    }
}
