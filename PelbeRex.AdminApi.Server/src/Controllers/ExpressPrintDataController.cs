/*
 * Returns print data for a local courier shipment, looked up by express id and express number once
 * the signature of the query-string request is verified.
 */
using PelbeRex.AdminApi.Core;
using PelbeRex.Wms.Services;
using System;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using Mellatec.Api.Request.Admin;
using Mellatec.Api.Response.Admin;
using Mellatec.Api.Response.Express;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Web.Http;
using Mellatec.Web.Http.Filters;

namespace PelbeRex.AdminApi.Server.Controllers
{
    [WebApiAuthFilter]
    public class ExpressPrintDataController : MellatecApiController
    {
        public ExpressPrintDataRequest Get([FromUri]GetExpressPrintDataRequest req)
        {
            try
            {
                var signUtil = new SignUtils<GetExpressPrintDataRequest>(req);
                signUtil.VerificationReq(req.Sign);
                // ExpressService comes from the Wms services layer rather than AdminApi.Core, and
                // the action returns its result unchanged.
                var manage = new ExpressService();
                var result = manage.GetLocalExpressPrintData(req.ExpressId, req.ExpressNo);
                return result;
            }
            catch (Exception ex)
            {
                // Exceptions are mapped to the same ExpressPrintDataRequest type that the action
                // returns.
                return ApiUtils.FollowException<ExpressPrintDataRequest>(ex);
            }
        }
    }
}
