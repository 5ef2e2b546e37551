using System.Linq;
using System.Web.Http;

namespace Mellatec.Web.Http
{
    /// <summary>
    /// Base of the admin controllers.
    /// </summary>
    public abstract class MellatecApiController : ApiController
    {
        /// <summary>
        /// The calling device, from the request header "Device".
        /// </summary>
        protected string GetDevice
        {
            get
            {
                if (Request != null && Request.Headers.TryGetValues("Device", out var values))
                {
                    return values.FirstOrDefault();
                }
                return string.Empty;
            }
        }
    }
}
