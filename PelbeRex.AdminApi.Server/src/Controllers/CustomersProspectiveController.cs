/*
 * Provides list, create, update and delete actions for prospective customers. Each action first
 * checks the request signature through SignUtils and then hands the work to a new
 * CustomersProspectiveManage. Get and Delete read their fields from the query string and build a
 * request object so the signature can be checked against it; Post and Put receive the request
 * object from the body. List and create also pass the signed-in employee's user id, read from the
 * identity in the current HTTP context, and create adds the employee's native name. Any exception
 * in an action, including one raised during the signature check, is turned into that action's
 * response type by ApiUtils.FollowException.
 */
using System;
using System.Web;
using System.Web.Http;
using PelbeRex.AdminApi.Core;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Security;
using Mellatec.Web.Http;
using Mellatec.Web.Http.Filters;

namespace PelbeRex.AdminApi.Server.Controllers
{
    [WebApiAuthFilter]
    public class CustomersProspectiveController : MellatecApiController
    {
        /// <summary>
        /// Paging and filter parameters are optional in the query string. When they are absent, the
        /// list starts at page 1 with 10 rows, an empty name filter and customer type 0.
        /// </summary>
        public CustomersProspectiveListResponse Get(string app_key, string uniqueid, string language, string sign, int pageIndex = 1, int pageSize = 10, string customerName = "", byte customerType = 0)
        {
            try
            {
                // Guid.Parse throws for a null or malformed uniqueid, before any signature check
                // runs, and the catch turns that into an error response.
                CustomersProspectiveListRequest request = new CustomersProspectiveListRequest
                {
                    App_Key = app_key,
                    UniqueId = Guid.Parse(uniqueid),
                    Language = language,
                    Sign = sign,
                    PageIndex = pageIndex,
                    PageSize = pageSize,
                    CustomerName = customerName,
                    CustomerType = customerType
                };
                // The signature is checked against the assembled request rather than the raw
                // query, so the values copied above, defaults included, are what SignUtils sees.
                SignUtils<CustomersProspectiveListRequest> signUtils = new SignUtils<CustomersProspectiveListRequest>(request);
                signUtils.VerificationReq(sign);
                // The cast expects the authenticated principal to carry a MellatecIdentity; any
                // other identity type throws InvalidCastException and ends in the catch.
                MellatecIdentity identity = (MellatecIdentity)HttpContext.Current.User.Identity;
                long userId = identity.Employee.UserId;
                CustomersProspectiveManage manage = new CustomersProspectiveManage();
                return manage.GetCustomersProspectiveList(request, userId, language);
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<CustomersProspectiveListResponse>(ex);
            }
        }

        public CustomersProspectiveCreateResponse Post([FromBody] CustomersProspectiveCreateRequest req)
        {
            try
            {
                SignUtils<CustomersProspectiveCreateRequest> signUtils = new SignUtils<CustomersProspectiveCreateRequest>(req);
                signUtils.VerificationReq(req.Sign);
                MellatecIdentity identity = (MellatecIdentity)HttpContext.Current.User.Identity;
                long userId = identity.Employee.UserId;
                string nativeName = identity.Employee.NativeName;
                CustomersProspectiveManage manage = new CustomersProspectiveManage();
                // Unlike the list call, creation also receives the employee's native name, and its
                // language comes from the body rather than from a query parameter.
                return manage.CreateCustomersProspective(req, userId, nativeName, req.Language);
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<CustomersProspectiveCreateResponse>(ex);
            }
        }

        public CustomersProspectiveUpdateResponse Put([FromBody] CustomersProspectiveUpdateRequest req)
        {
            try
            {
                // Update passes no user information; only the signed request and its language
                // reach the manager.
                SignUtils<CustomersProspectiveUpdateRequest> signUtils = new SignUtils<CustomersProspectiveUpdateRequest>(req);
                signUtils.VerificationReq(req.Sign);
                CustomersProspectiveManage manage = new CustomersProspectiveManage();
                return manage.UpdateCustomersProspective(req, req.Language);
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<CustomersProspectiveUpdateResponse>(ex);
            }
        }

        public CustomersProspectiveDeleteResponse Delete(string app_key, string uniqueid, string language, string sign, Guid pcid)
        {
            try
            {
                // Only PCID is handed to the manager below; the other fields are filled so that
                // the signature check has the full set of query values.
                CustomersProspectiveDeleteRequest request = new CustomersProspectiveDeleteRequest
                {
                    App_Key = app_key,
                    UniqueId = Guid.Parse(uniqueid),
                    Language = language,
                    Sign = sign,
                    PCID = pcid
                };
                SignUtils<CustomersProspectiveDeleteRequest> signUtils = new SignUtils<CustomersProspectiveDeleteRequest>(request);
                signUtils.VerificationReq(sign);
                CustomersProspectiveManage manage = new CustomersProspectiveManage();
                return manage.DeleteCustomersProspective(pcid, language);
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<CustomersProspectiveDeleteResponse>(ex);
            }
        }
    }
}
