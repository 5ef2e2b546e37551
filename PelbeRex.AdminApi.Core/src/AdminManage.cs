/*
 * Runs admin-side lookups and one profile update against several data stores: the passport entity
 * context for users and applications, the ERP entity context for routes, and stored procedures
 * called through DB for dictionaries and warehouse assignments. Each method opens its own context
 * or query, maps the rows into response or domain objects, and returns them; the methods share no
 * state between calls. Missing records and failures surface as exceptions, some of them coded
 * MellatecException values built with the caller's language.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Mellatec;
using Mellatec.Api;
using Mellatec.Api.Domain;
using Mellatec.Api.Response;
using Mellatec.Api.Response.Admin;
using Mellatec.Data;
using Mellatec.Data.Passport.SqlClient;
using Mellatec.Data.SqlClient;
using ServerSide = Mellatec.Trace.ServerSide;
using Application = Mellatec.Api.Domain.Application;
using User = Mellatec.Data.Passport.SqlClient.User;
using Warehouse = Mellatec.Api.Domain.Warehouse;

namespace PelbeRex.AdminApi.Core
{
    public partial class AdminManage
    {
        /// <summary>
        /// 修改当前用户的语言偏好信息
        /// </summary>
        /// <param name="user_id"></param>
        /// <param name="user_name"></param>
        /// <param name="set_language"></param>
        /// <param name="language"></param>
        /// <returns></returns>
        public UserLoginGetResponse SetAdminUserLanguage(long user_id, string user_name, string set_language, string language)
        {
            // The context is disposed at the end of this block, so the update and every read of
            // user fields for the response happen inside it.
            using (var ctx = new PassportEntities())
            {
                var user =
                    ctx.Users.FirstOrDefault(
                        o => o.UserID == user_id);

                // An unknown user id stops the call before anything is written, and user_name and
                // language are passed into the coded exception.
                if (user == null)
                {
                    throw new MellatecException(300, 247, 2, language, user_name);
                }

                // The comparison is exact, so only "CN" and "EN" get their own cultures; any other
                // code, including null or lowercase "cn", falls to "th-TH".
                switch (set_language)
                {
                    case "CN":
                        {
                            user.CultureInfoName = "zh-CN";
                            break;
                        }
                    case "EN":
                        {
                            user.CultureInfoName = "en-US";

                            break;
                        }
                    default:
                        {
                            user.CultureInfoName = "th-TH";
                            break;
                        }
                }
                // ModifiedOn records local server time.
                user.ModifiedOn = DateTime.Now;

                // Changes are saved before the response is built, so the Culture returned below is
                // the value that was stored.
                ctx.SaveChanges();
                var response = new UserLoginGetResponse();
                // The mobile session key is used when present; otherwise SessionId becomes the
                // key, as it does for a user with no mobile key.
                response.SessionKey = user.MobileSessionKey == null ? user.SessionId.ToString() : user.MobileSessionKey.ToString();

                // Language repeats the request's language argument, not the newly chosen culture,
                // while Culture carries the new value, for example "en-US" after "EN".
                response.User = new BackgroundUser()
                {
                    NativeName = user.NativeName,
                    Culture = user.CultureInfoName,
                    Language = language
                };

                return response;
            }
        }

        /// <summary>
        /// 通过ApplicationId获取Application
        /// </summary>
        /// <param name="uniqueId"></param>
        /// <returns></returns>
        public Application GetApplicationByUniqueId(Guid uniqueId)
        {
            using (var ctx = new PassportEntities())
            {
                // Rows with a nonzero DeletionStateCode are skipped, so such an application is
                // reported as not found.
                var application = ctx.Applications
                    .FirstOrDefault(p => p.UniqueId == uniqueId && p.DeletionStateCode == 0);

                if (application == null)
                {
                    // A plain Exception, unlike the coded MellatecException used elsewhere in this
                    // class.
                    throw new Exception("未找到有效的ApplicationId");
                }

                // Only the id, name and unique id are copied into the returned domain object.
                var app = new Application();
                
                app.ApplicationId = application.ApplicationId;
                app.ApplicationName = application.ApplicationName;
                app.UniqueId = application.UniqueId;

                return app;
            }
        }

        /// <summary>
        /// 获取基础字典结果
        /// </summary>
        /// <param name="language">语言</param>
        /// <param name="type_id">类型Id</param>
        /// <param name="user_id">用户Id</param>
        /// <returns></returns>
        public BasicDictionaryResponse GetBasicDictionaryList(string language, int type_id, long user_id)
        {
            try
            {
                var dicInfoList = new List<BasicDictionaryInfo>();

                // Type ids above 256 are read from entity tables and the rest through a stored
                // procedure; 258 is the only case handled above 256, so a type such as 300 returns
                // an empty list.
                if (type_id > 256)
                {
                    switch (type_id)
                    {
                        case 258:
                            using (var ctx = new ErpEntities())
                            {
                                // Only routes with DeletionStateCode 0 and WebsiteId 9 are read.
                                // ToList runs the query before the projection, so the name is
                                // chosen in memory: "EN" in any case picks RouteEnName, "KH" picks
                                // RouteName, anything else picks RouteCnName, and DicValue stays
                                // unset on this path.
                                dicInfoList = ctx.AbroadTransportationRoutes.Where(m => m.DeletionStateCode == 0 && m.WebsiteId == 9).ToList().Select(m => new BasicDictionaryInfo()
                                {
                                    DicName = language.ToUpper() == "EN" ? m.RouteEnName : language.ToUpper() == "KH" ? m.RouteName : m.RouteCnName,
                                    DicValueObject = m.UniqueId.ToString()
                                }).ToList();
                            }
                            break;
                    }
                }
                else
                {
                    // The procedure receives language, type and user id, and its rows are read
                    // from the first returned table.
                    var dt = DB.GetDataSet(DB.DataBase.Efpsqlserver_ShauiOMS,
                        "dbo.GetBasicDictionaryListByAdmin",
                        new SqlParameter("@Language", language),
                        new SqlParameter("@TypeId", type_id),new SqlParameter("@UserId",user_id));

                    foreach (DataRow dr in dt.Tables[0].Rows)
                    {
                        // Value must parse as a byte, so a value such as "300" or an empty one
                        // throws and becomes the coded error below; DicValueObject stays unset on
                        // this path.
                        dicInfoList.Add(new BasicDictionaryInfo
                        {
                            DicValue = Byte.Parse(dr["Value"].ToString()),
                            DicName = dr["Name"].ToString(),
                            Desc = dr["Description"].ToString(),
                            ImageUrl = dr["ImageUrl"].ToString()
                        });
                    }
                }
                return new BasicDictionaryResponse { BasicDictionaryList = dicInfoList };
            }
            catch (Exception ex)
            {
                // A failure in either branch is logged at Info level with its message only, then
                // replaced by a coded exception, so the caller does not see the original
                // exception.
                ServerSide.Instance.Info(string.Format("获取字典明细异常，失败原因：{0}", ex.Message));
                throw new MellatecException(100, 255, 40, language);
            }
        }
        /// <summary>
        /// 获取管理员用户仓库
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="language"></param>
        /// <param name="type_id">1.原产地，2.目的地，3.代理 </param>
        /// <returns></returns>
        public AdminUserWarehouseResponse GetWareHouseByUserId(long userId, string language, byte type_id)
        {
            AdminUserWarehouseResponse response = new AdminUserWarehouseResponse();
            try
            {
                var warehouses = new List<Warehouse>();

                // The procedure returns every warehouse linked to the user, and filtering by type
                // happens afterwards in memory.
                var source =
                    DB.GetData(DB.DataBase.EShopOMSSQL, "dbo.GetAdminUserWarehouse",
                        new SqlParameter("@UserId", userId));

                // With no rows the list stays empty, so each filter below yields an empty list.
                if (source.Rows.Count > 0)
                {
                    foreach (DataRowView view in source.DefaultView)
                    {
                        // Each flag column is cast directly, so a DBNull value throws
                        // InvalidCastException and reaches the catch below.
                        Warehouse wh = new Warehouse()
                        {
                            WarehouseId = Convert.ToInt64(view["WarehouseId"].ToString()),
                            WarehouseName = view["WareHouseName"].ToString(),
                            UniqueId = (Guid)view["UniqueId"],
                            IsAbroad = (bool)view["IsAbroad"],
                            IsForTest = (bool)view["IsForTest"],
                            IsNative = (bool)view["IsNative"],
                            IsAgent = (bool)view["IsAgent"],
                            IsFenCang = (bool)view["IsFenCang"],
                            IsZongCang=(bool)view["IsZongCang"]
                        };
                        warehouses.Add(wh);
                    }
                }

                // type_id 1 keeps native warehouses, 2 abroad and 3 agent, and any other value
                // leaves WarehouseList unassigned; a warehouse flagged both native and agent
                // appears under both 1 and 3.
                if (type_id == 2)
                    response.WarehouseList = warehouses.Where(p => p.IsAbroad == true).ToList();
                else if (type_id == 1)
                    response.WarehouseList = warehouses.Where(p => p.IsNative == true).ToList();
                else if (type_id == 3)
                    response.WarehouseList = warehouses.Where(p => p.IsAgent == true).ToList();
            }
            catch (Exception ex)
            {
                // The failure is logged and passed on, so the caller reports it as an error.
                ServerSide.Instance.Info(string.Format(" 获取用户仓库异常，失败原因：{0}", ex.Message));
                throw;
            }
            return response;
        }
    }
}
