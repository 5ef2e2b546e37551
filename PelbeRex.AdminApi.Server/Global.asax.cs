/*
 * Starts the Web API application by filling the service registry before the routes are configured.
 */
using System.Web;
using System.Web.Http;
using Mellatec;
using Mellatec.Server.Services;
using Mellatec.Server.Services.Contracts;

namespace PelbeRex.AdminApi.Server
{
    public class WebApiApplication : HttpApplication
    {
        protected void Application_Start()
        {
            // The services are registered first, so they are in the registry before any controller
            // can be routed to.
            RegisterServices();
            GlobalConfiguration.Configure(WebApiConfig.Register);
        }

        /// <summary>
        /// Fills the service registry; the tests register through the same method.
        /// </summary>
        public static void RegisterServices()
        {
            Kernel.Register<ICenterCacheService>(new CenterCacheService());
            Kernel.Register<IMessageFormatService>(new MessageFormatService());
            Kernel.Register<INotifyService>(new NotifyService());
            Kernel.Register<ISmsService>(new SmsService());
            Kernel.Register<IEmailSendService>(new EmailSendService());
            // Start creates its timer only on the first call, so calling RegisterServices again
            // does not start a second drain loop.
            SignPackageRecordWorker.Start();
        }
    }
}
