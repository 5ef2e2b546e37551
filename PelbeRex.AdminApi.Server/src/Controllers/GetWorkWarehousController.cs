/*
 * Returns the work warehouses of the signed-in employee. It takes the user id from the current
 * request's identity and creates a new AdminManage for the lookup. The class is marked Obsolete,
 * so code that references it gets a compiler warning.
 */
using System;
using System.Net.Http;
using System.Web;
using PelbeRex.AdminApi.Core;
using Mellatec.Api.Response.Admin;
using Mellatec.Security;
using Mellatec.Web.Http;
using Mellatec.Web.Http.Filters;

namespace PelbeRex.AdminApi.Server.Controllers
{
    [Obsolete("暂时没用，先保留")]
    [WebApiAuthFilter]
    public class GetWorkWarehousController : MellatecApiController
    {
        public AdminUserWarehouseResponse Get()
        {
            //拿到用户id
            MellatecIdentity user = (MellatecIdentity)HttpContext.Current.User.Identity;
            //获取用户id
            long userId = user.Employee.UserId;


            var dao = new AdminManage();

            var response = dao.GetWorkWarehouseByUserId(userId);
            return response;
        }
    }
}
