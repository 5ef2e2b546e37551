/*
 * Publishes a transfer to the next post office. Post passes the body-bound
 * TransferOfReleaseRequest unchanged to BaseDeal, together with a deferred
 * transferManage.TransferOfRelease call.
 */
using PelbeRex.AdminApi.Core;
using PelbeRex.AdminApi.Server.Controllers.Transfer;
using Mellatec.Api.Request.Admin.Transfer;
using Mellatec.Api.Response.Admin.Transfer;
using System.Web.Http;

namespace PelbeRex.AdminApi.Server.Controllers
{
    public class TransferOfReleaseController : TransferBaseController<TransferOfReleaseRequest, TransferOfReleaseResponse>
    {
        /// <summary>
        /// 发布到下一邮局
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public TransferOfReleaseResponse Post([FromBody]TransferOfReleaseRequest req)
        {
            return BaseDeal(req, () => transferManage.TransferOfRelease(req));
        }
    }
}
