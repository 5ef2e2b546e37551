/*
 * Authenticates a Web API request before its action runs, using a session id taken from the
 * request body or from the uniqueid query parameter. The id is looked up among the passport users,
 * and the user's rights and warehouse type are loaded. When a right id is set, the user must hold
 * that right. Failures set a 401 or 403 response carrying a MellatecResponse. Success sets the
 * principal on both the HTTP context and the thread.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Principal;
using System.Threading;
using System.Web;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;
using Mellatec.Api;
using Mellatec.Api.Domain;
using Mellatec.Data.Passport.SqlClient;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Security;

namespace Mellatec.Web.Http.Filters
{
    /// <summary>
    /// Signs in the employee whose session key the request carries as uniqueid and, with a right
    /// id, demands that right.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
    public class WebApiAuthFilterAttribute : ActionFilterAttribute
    {
        /// <summary>
        /// Null means the user only needs to be signed in.
        /// </summary>
        private readonly int? rightId;

        public WebApiAuthFilterAttribute()
        {
        }

        public WebApiAuthFilterAttribute(int rightId)
        {
            this.rightId = rightId;
        }

        public override void OnActionExecuting(HttpActionContext actionContext)
        {
            // AllowAnonymous on the action or on its controller skips every check, and no
            // principal is set.
            if (actionContext.ActionDescriptor.GetCustomAttributes<AllowAnonymousAttribute>().Any()
                || actionContext.ControllerContext.ControllerDescriptor.GetCustomAttributes<AllowAnonymousAttribute>().Any())
            {
                return;
            }
            var request = actionContext.ActionArguments.Values.OfType<MellatecRequest>().FirstOrDefault();
            var query = actionContext.Request.GetQueryNameValuePairs().ToDictionary(p => p.Key, p => p.Value, StringComparer.OrdinalIgnoreCase);
            query.TryGetValue("uniqueid", out var sessionText);
            query.TryGetValue("language", out var language);
            // A non-empty UniqueId in the body wins. Otherwise the query value is parsed, with its
            // name matched ignoring case. Text that does not parse gives Guid.Empty, which leads
            // to 401.
            var session = request != null && request.UniqueId != Guid.Empty ? request.UniqueId : Guid.TryParse(sessionText, out var parsed) ? parsed : Guid.Empty;
            // A body that has no language falls back to the query value.
            language = request?.Language ?? language;

            var identity = session == Guid.Empty ? null : SignIn(session, language);
            if (identity == null)
            {
                Refuse(actionContext, HttpStatusCode.Unauthorized, new MellatecException("401", "Unknown session"));
                return;
            }
            // With a right id set, a signed-in user who lacks that right gets 403 instead of 401.
            if (rightId.HasValue && !identity.Rights.Contains(rightId.Value))
            {
                Refuse(actionContext, HttpStatusCode.Forbidden, new MellatecException(300, 152, 17, language));
                return;
            }
            // The principal carries no roles, so access rests only on the rights in the identity.
            // HttpContext.Current can be null when no ASP.NET context exists, so the thread
            // principal is set regardless.
            var principal = new GenericPrincipal(identity, new string[0]);
            if (HttpContext.Current != null)
            {
                HttpContext.Current.User = principal;
            }
            Thread.CurrentPrincipal = principal;
        }

        private static MellatecIdentity SignIn(Guid session, string language)
        {
            using (var ctx = new PassportEntities())
            {
                // A session can be the mobile key or the web session id. Deleted users never sign
                // in.
                var user = ctx.Users.FirstOrDefault(p => (p.MobileSessionKey == session || p.SessionId == session) && p.DeletionStateCode == (int)DeleteState.UnDelete);
                if (user == null)
                {
                    return null;
                }
                var rights = ctx.User2Rights.Where(p => p.UserID == user.UserID).Select(p => p.RightId).ToList();
                // When the working warehouse is not found, the type is the default value.
                var warehouseTypeId = ctx.Warehouses.Where(p => p.WarehouseId == user.WorkingWarehouseId).Select(p => p.WarehouseTypeId).FirstOrDefault();
                var employee = new BackgroundUser
                {
                    UserId = user.UserID,
                    NativeName = user.NativeName,
                    Username = user.LoginName,
                    WorkingWarehouseId = user.WorkingWarehouseId,
                    WarehouseTypeId = warehouseTypeId,
                    Culture = user.CultureInfoName,
                    Language = language
                };
                return new MellatecIdentity(employee, rights);
            }
        }

        private static void Refuse(HttpActionContext actionContext, HttpStatusCode status, Exception ex)
        {
            // Setting Response short-circuits the action, and the exception is wrapped as the
            // response body.
            actionContext.Response = actionContext.Request.CreateResponse(status, ApiUtils.FollowException<MellatecResponse>(ex));
        }
    }
}
