/*
 * Handles a POST that releases cargo for a delivery order, guarded by a per-order cache entry. The
 * key is a fixed prefix plus the order number. SettPaisongCache is called first and reports back
 * through isStarted. The sign check, identity read and PaiSongReleaseCargo follow. The entry is
 * removed after success, and after an exception only when isStarted is false.
 */
using PelbeRex.AdminApi.Core;
using Mellatec.Api.Request.Admin;
using Mellatec.Api.Response.Admin;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Security;
using Mellatec.Web.Http;
using Mellatec.Web.Http.Filters;
using System;
using System.Web;
using System.Web.Http;

namespace PelbeRex.AdminApi.Server.Controllers {
    /// <summary>
    /// 派送放货
    /// </summary>
    [WebApiAuthFilter]
    public class ReleaseCargoController : MellatecApiController {
        public ReleaseCargoResponse Post([FromBody] ReleaseCargoRequest req) {
            var response = new ReleaseCargoResponse();
            var manage = new AdminManage();
            // Requests for the same OrderNo share this key; for example, order A1 gives
            // "paisongfanghuoA1".
            string cacheKey = "paisongfanghuo" + req.OrderNo;
            var isStarted = false;
            try {
                // This runs before the sign check, so even a request with a bad sign touches the
                // cache entry.
                manage.SettPaisongCache(cacheKey, req.OrderNo, out isStarted);
                new SignUtils<ReleaseCargoRequest>(req).VerificationReq(req.Sign);
                MellatecIdentity user = (MellatecIdentity)HttpContext.Current.User.Identity;

                long CreatedById = user.Employee.UserId;
                string CreatedByName = user.Employee.NativeName;
                response = manage.PaiSongReleaseCargo(req.OrderNo, req.ImgUrlList, CreatedById, CreatedByName, req.Language);
            } catch (Exception ex) {
                if (!isStarted) {
                    manage.RemovePaisongCache(cacheKey);
                }

                return ApiUtils.FollowException<ReleaseCargoResponse>(ex);
            }
            // Reached only when no exception occurred; removal then happens regardless of
            // isStarted.
            manage.RemovePaisongCache(cacheKey);
            return response;
        }

    }
}
