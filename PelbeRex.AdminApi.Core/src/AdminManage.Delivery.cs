/*
 * Reads delivery and unloading data from stored procedures and records the dispatch of an order.
 * The query methods pass their arguments as SQL parameters, read the returned DataSet (usually a
 * header or page table first and a detail or count table second) and copy the columns into
 * response objects. PaiSongReleaseCargo resolves an order number or box serial number to an order,
 * checks its pickup type against its status, and sets the new status. In the same ErpEntities
 * context it adds an operation record and photo rows, all written by a single SaveChanges.
 * SettPaisongCache stores a key for ten minutes and throws if the key is already there;
 * RemovePaisongCache clears it. Exceptions are not rethrown: FollowException turns them into an
 * error response of the method's return type.
 */
#region 引用
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Aliyun.OSS;
using Mellatec;
using Mellatec.Api;
using Mellatec.Api.Domain.Admin;
using Mellatec.Api.Request.Admin;
using Mellatec.Api.Response.Admin;
using Mellatec.Data;
using Mellatec.Data.SqlClient;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Portal.Utils;
using Mellatec.Server.Services.Contracts;
using Mellatec.Api.Enums;
using Response = Mellatec.Api.Response;
#endregion 引用

namespace PelbeRex.AdminApi.Core
{
    public partial class AdminManage
    {
        #region 卸车管理详情页
        /// <summary>
        /// 查询卸车详情订单列表
        /// </summary>
        /// <param name="record_id"></param>
        /// <param name="language"></param>
        /// <returns></returns>
        public Response.Admin.LoadCarResponse GetLoadCartDetails(Guid record_id, string language)
        {
            // Stays with its default field values when the header table is empty; in that case the
            // order table is never read and OrderList is not assigned.
            Response.Admin.LoadCarResponse response = new Response.Admin.LoadCarResponse();
            List<WaitTransnationalOrder> resultList = new List<WaitTransnationalOrder>();
            try
            {
                System.Data.SqlClient.SqlParameter[] paras = new System.Data.SqlClient.SqlParameter[]
                {
                  new System.Data.SqlClient.SqlParameter("@RecordId", record_id),

                };
                // The procedure is expected to return two tables: table 0 holds one header row for
                // the record and table 1 holds its orders.
                System.Data.DataSet ds = Mellatec.Data.SqlClient.DB.GetDataSet(Mellatec.Data.SqlClient.DB.DataBase.AbroadPortalMySqlServer, "GetAbroadStockOutCarDetail", paras);
                System.Data.DataTable dt = ds.Tables[0];
                // Only the first header row is used, even if the procedure returns more than one.
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    response.SerialNo = dr["SerialNo"].ToString();
                    // UniqueId goes through its string form, so a value that is not a GUID makes
                    // Guid.Parse throw, and the catch turns that into an error response.
                    response.RecordId = Guid.Parse(dr["UniqueId"].ToString());
                    response.OperationName = dr["CreatedByName"].ToString();
                    // A DBNull converts to an empty string, so a null HasOut or WaitOut makes
                    // Int32.Parse throw, which ends in an error response.
                    response.HasOutCount = Int32.Parse(dr["HasOut"].ToString());
                    response.WaitOutCount = Int32.Parse(dr["WaitOut"].ToString());
                    // DBNull.ToString() is an empty string, so a null ExpectSendTime is skipped
                    // and the property keeps its default; otherwise the column must hold a
                    // DateTime for the cast to succeed.
                    if (!string.IsNullOrEmpty(dr["ExpectSendTime"].ToString()))
                    {
                        response.ExpectSendTime = (DateTime)dr["ExpectSendTime"];
                    }

                    System.Data.DataTable dt1 = ds.Tables[1];
                    // Never assigned after this point; it is only the null fallback used when a
                    // row has no remind time.
                    DateTime? LastRemindTime = null;
                    foreach (DataRow r in dt1.Rows)
                    {
                        WaitTransnationalOrder waitTransnationalOrder = new WaitTransnationalOrder();
                        waitTransnationalOrder.OrderNo = r["OrderNo"].ToString();
                        waitTransnationalOrder.CustomerCode = r["CustomerCode"].ToString();
                        // The status passes through a string into a byte, so a value above 255 or
                        // a null status throws.
                        waitTransnationalOrder.StatuId = byte.Parse(r["StatuId"].ToString());
                        waitTransnationalOrder.Mobile = r["Mobile"].ToString();
                        // These are direct casts, so UniqueId must be a uniqueidentifier column
                        // and RemindCount an int column; DBNull or another type raises
                        // InvalidCastException.
                        waitTransnationalOrder.UniqueId = (Guid)r["UniqueId"];
                        waitTransnationalOrder.RemindCount = (int)r["RemindCount"];
                        // An empty or null LastRemindTime gives null; any other value is parsed
                        // from its text with the current culture.
                        waitTransnationalOrder.LastRemindTime = !string.IsNullOrEmpty(r["LastRemindTime"].ToString())
                            ? DateTime.Parse(r["LastRemindTime"].ToString())
                            : LastRemindTime;
                        resultList.Add(waitTransnationalOrder);
                    }
                    response.OrderList = resultList;
                }
            }
            catch (Exception ex)
            {
                // Any failure from the query, the casts or the parsing ends here, and the caller
                // gets an error response instead of an exception.
                return ex.FollowException<Response.Admin.LoadCarResponse>();
            }
            return response;
        }
        #endregion

        #region 查询配送订单列表
        /// <summary>
        /// 查询配送订单列表【派送【首页】】
        /// </summary>
        /// <param name="record_id"></param>
        /// <param name="language"></param>
        /// <returns></returns>
        public Response.Admin.TransferLoadDetailResponse GetTransferLoadCarDetails(Guid record_id, string language)
        {
            // Header fields are filled only when table 0 has a row, but the detail list is always
            // read.
            Response.Admin.TransferLoadDetailResponse response = new Response.Admin.TransferLoadDetailResponse();
            try
            {
                System.Data.SqlClient.SqlParameter[] paras = new System.Data.SqlClient.SqlParameter[]
                {
                  new System.Data.SqlClient.SqlParameter("@RecordId", record_id),

                };
                // The procedure must return a header table and a detail table; if the second table
                // is missing, ds.Tables[1] throws.
                System.Data.DataSet ds = Mellatec.Data.SqlClient.DB.GetDataSet(Mellatec.Data.SqlClient.DB.DataBase.AbroadPortalMySqlServer, "GetAbroadTransferCarRecordDetails", paras);
                System.Data.DataTable dt = ds.Tables[0];
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    response.SerialNo = dr["SerialNo"].ToString();
                    response.RecordId = Guid.Parse(dr["UniqueId"].ToString());
                    // A null StockOutOn becomes an empty string and is skipped, so the property
                    // keeps its default.
                    if (!string.IsNullOrEmpty(dr["StockOutOn"].ToString()))
                    {
                        response.StockOutOn = DateTime.Parse(dr["StockOutOn"].ToString());
                    }
                    // StorageId has no null check, so a null value makes long.Parse throw.
                    response.StorageId = long.Parse(dr["StorageId"].ToString());
                    response.CardOrderNo = dr["CardOrderNo"].ToString();
                    response.TargetWarehouseName = dr["TargetWarehouseName"].ToString();
                }
                // This runs even when the header is empty, so OrderList reflects table 1
                // regardless of whether a header row exists.
                response.OrderList = ds.Tables[1].ToList<Response.Admin.TransferDetail>();
            }
            catch (Exception ex)
            {
                return ex.FollowException<Response.Admin.TransferLoadDetailResponse>();
            }
            return response;
        }

        /// <summary>
        /// 缓存出库时间
        /// </summary>
        /// <param name="key"></param>
        /// <param name="order_no"></param>
        /// <param name="flag"></param>
        public void SettPaisongCache(string key, string order_no,out bool flag)
        {
            // The cache service is resolved from Kernel on each call; the key is supplied by the
            // caller.
            var serversideCacheService = Kernel.GetService<ICenterCacheService>();
            var objString = serversideCacheService.GetObject<string>(key);
            // A missing or empty value means the key is free. The method then stores order_no
            // under the key with an expiry ten minutes from now and reports flag = false.
            if (string.IsNullOrEmpty(objString))
            {
                flag = false;
                serversideCacheService.SetObject(key, order_no, DateTime.Now.AddMinutes(10));
            }
            else
            {
                // A stored value means the key was set less than ten minutes ago and has not been
                // removed. The exception, whose message warns against submitting the same delivery
                // twice, stops the caller's operation.
                flag = true;
                throw new Exception("该配送已经提交派送，请勿重复操作");
            }

        }
        /// <summary>
        /// 移除配送缓存
        /// </summary>
        /// <param name="key"></param>
        public void RemovePaisongCache(string key)
        {
            var serversideCacheService = Kernel.GetService<ICenterCacheService>();
            var objString = serversideCacheService.GetObject<string>(key);
            // Remove is only called when a value exists, so clearing an absent key does nothing
            // and repeated calls are harmless.
            if (!string.IsNullOrEmpty(objString))
            {
                serversideCacheService.Remove(key);
            }
        }


        /// <summary>
        /// 配送派件
        /// </summary>
        /// <param name="orderNo"></param>
        /// <returns></returns>
        public Response.Admin.ReleaseCargoResponse PaiSongReleaseCargo(string orderNo,  List<string> imgUrlList, long userId, string userName,string language)
        {

            // On success this is returned with its default values. Only the catch fills in error
            // details, through FollowException.
            Response.Admin.ReleaseCargoResponse releaseCargoResponse = new Response.Admin.ReleaseCargoResponse();
            try
            {
                // At least one photo URL is required. An empty list raises error 300/255/111,
                // localised by language, before the database is touched.
                if (imgUrlList.Count() <= 0)
                {
                    throw new MellatecException(300, 255, 111
                        , language);
                }
                // Every change below is tracked by this one context and written by the single
                // SaveChanges call further down, so a throw before that point writes nothing.
                using (var context = new ErpEntities())
                {
                    // Trimming lets surrounding spaces in the input still match the stored order
                    // or box number.
                    orderNo = orderNo.Trim();
                    // Orders created more than eight months ago are not found. For example, on 15
                    // October the limit is 15 February, and limiteDate.Month (2) is passed to
                    // error 112.
                    var limiteDate = DateTime.Now.AddMonths(-8);
                    bool isBox = false;
                    // Input containing "P" is used directly as an order number. Any other input is
                    // first tried as a box serial number.
                    if (!orderNo.Contains("P"))
                    {
                        var deliveryBox = context.DistributionServiceBoxes.FirstOrDefault(p => p.BoxSerialNo == orderNo);
                        if (deliveryBox != null)
                        {
                            // The box must exist in DistributionServiceBoxes and also as a
                            // StockOutBox with no TargetWarehouseId; otherwise the input is kept
                            // as an order number.
                            var box = context.StockOutBoxes.FirstOrDefault(p => p.BoxSerialNo == orderNo && p.TargetWarehouseId == null);
                            if (box != null)
                            {
                                // Joins orders to their items on TransnationalId and takes the
                                // first order whose item lies in this box and whose status is not
                                // BacktrackingOrder. orderNo is overwritten with the result, which
                                // may be null.
                                orderNo = context.TransnationalExpressOrders
                                .Join(context.TransnationalExpressOrderItems, a => a.TransnationalId, b => b.TransnationalId, (a, b) => new { a, b }).Where(h => h.b.BoxId == box.BoxId && h.a.StatuId != (byte)ExpressOrderStatusEnum.BacktrackingOrder).Select(h => h.a.OrderNo).FirstOrDefault();
                                if (!string.IsNullOrEmpty(orderNo))
                                {
                                    // Set only when the box yielded an order number.
                                    isBox = true;
                                }
                            }
                        }
                    }

                    // The order number must match and CreatedOn must fall within the eight-month
                    // window; if not, error 112 names the order number and the limit month.
                    var expressOrder = context.TransnationalExpressOrders.FirstOrDefault(p => p.OrderNo == orderNo && p.CreatedOn >= limiteDate);
                    if (expressOrder == null)
                    {
                        throw new MellatecException((int)Mellatec.Api.Constants.Config.ConfigDataCenter.ServerSquareType.LorsazaPortalServer, (int)ModuleTypes.OpenAdminBLL.ShipOut, 112, language, orderNo, limiteDate.Month);
                    }
                    // The order's CustomerCode must match an existing customer; otherwise error
                    // 113 reports both codes.
                    var customer = context.Customers.FirstOrDefault(p => p.CustomerCode == expressOrder.CustomerCode);
                    if (customer == null)
                    {
                        throw new MellatecException((int)Mellatec.Api.Constants.Config.ConfigDataCenter.ServerSquareType.LorsazaPortalServer, (int)ModuleTypes.OpenAdminBLL.ShipOut, 113, language, orderNo, expressOrder.CustomerCode);
                    }
                    // The default new status applies to home pickup and to any pickup type not
                    // handled below; those other types skip the status check entirely.
                    var status = (byte)ExpressOrderStatusEnum.AlreadyDispatched;
                    // Home pickup moves from WaitDelivery to AlreadyDispatched, and cabinet pickup
                    // moves from AlreadySign to AlreadyArrived. Any other current status raises
                    // error 114.
                    if (expressOrder.PickUpTypeId == (byte)Mellatec.Api.Enums.PickUpEnum.HomePickUp)
                    {
                        if (expressOrder.StatuId != (byte)ExpressOrderStatusEnum.WaitDelivery)
                        {
                            throw new MellatecException((int)Mellatec.Api.Constants.Config.ConfigDataCenter.ServerSquareType.LorsazaPortalServer, (int)ModuleTypes.OpenAdminBLL.ShipOut, 114, language);
                        }
                    }
                    else if (expressOrder.PickUpTypeId == (byte)Mellatec.Api.Enums.PickUpEnum.CabinetPickUp)
                    {
                        status = (byte)ExpressOrderStatusEnum.AlreadyArrived;
                        if (expressOrder.StatuId != (byte)ExpressOrderStatusEnum.AlreadySign)
                        {
                            throw new MellatecException((int)Mellatec.Api.Constants.Config.ConfigDataCenter.ServerSquareType.LorsazaPortalServer, (int)ModuleTypes.OpenAdminBLL.ShipOut, 114, language);
                        }
                    }

                    // The change is only tracked here; it is written together with the record and
                    // photos by SaveChanges.
                    expressOrder.StatuId = status;

                    // The record's TypeId is set to the same status value, so the history entry
                    // matches the transition just made.
                    var record = new TransnationalOrderOperationRecord();
                    record.UniqueId = Guid.NewGuid();
                    record.TransnationalId = expressOrder.TransnationalId;
                    record.TypeId = status;
                    record.OperationTime = DateTime.Now;
                    record.OperationById = userId;
                    record.OperationByName = userName;
                    context.TransnationalOrderOperationRecords.AddObject(record);
                    // Because of the check at the start of the method, this branch always runs for
                    // a list that reached this point.
                    if (imgUrlList.Count() > 0)
                    {
                        // Photo references are resolved into OSS URLs under the
                        // TransnationalOrderPics catalog.
                        var ossUpload = new AliYunBasicOssUploadFile(Mellatec.Api.Enums.CatalogType.TransnationalOrderPics);
                        var imgCount = 0;
                        foreach (var img in imgUrlList)
                        {
                            // Each photo is converted on its own. One that fails to resolve is
                            // skipped, and the others are still attached with image type 8; when
                            // none resolves, error 111 is raised as for an empty list.
                            try
                            {
                                var imgUrl = ossUpload.GetOssUrl(img);
                                TransnationalExpressOrder2ImgageInfos orderImg = new TransnationalExpressOrder2ImgageInfos();
                                orderImg.UniqueId = Guid.NewGuid();
                                orderImg.TypeId = (byte)8;
                                orderImg.TransnationaUniquelId = expressOrder.UniqueId;
                                orderImg.ImageUrl = imgUrl;
                                context.TransnationalExpressOrder2ImgageInfos.AddObject(orderImg);
                                imgCount++;
                            }
                            catch (Exception e)
                            {
                            }
                        }
                        // imgCount counts only the photos that resolved.
                        if (imgCount == 0)
                        {
                            throw new MellatecException(300, 255, 111, language);
                        }
                    }
                    // Receives the same context before SaveChanges, with 1 as its second argument,
                    // so anything it adds to the context is written in the same save.
                    CreateAsyncPrcessingRecord(context, 1, expressOrder.UniqueId, userId, userName);
                    // SaveChanges returns the number of written entries. Zero raises error 116,
                    // and the response is then built from that error in the catch.
                    if (context.SaveChanges() <= 0)
                    {
                        throw new MellatecException((int)Mellatec.Api.Constants.Config.ConfigDataCenter.ServerSquareType.LorsazaPortalServer, (int)ModuleTypes.OpenAdminBLL.ShipOut, 116, language);
                    }
                    return releaseCargoResponse;
                }
            }
            catch (Exception ex)
            {
                // Errors raised above, including the numbered ones, become an error response
                // instead of propagating to the caller.
                return ex.FollowException<Response.Admin.ReleaseCargoResponse>();
            }
        }
        /// <summary>
        /// Uploads each image with PutObjectGetUrl under customer_id and adds an image row of type
        /// 1 linked to delivery_id. Images whose upload throws are left out, and nothing happens
        /// for an empty list.
        /// </summary>
        private async Task UploadPaisongImg(List<string> imgUrlList, long customer_id, Guid delivery_id)
        {
            if (imgUrlList.Count() > 0)
            {
                using (var context = new ErpEntities())
                {
                    var ossManage = new AliYunOssManage();
                    foreach (var img in imgUrlList)
                    {
                        try
                        {
                            var imgUrl = ossManage.PutObjectGetUrl(customer_id, img);
                            TransnationalExpressOrder2ImgageInfos orderImg = new TransnationalExpressOrder2ImgageInfos();
                            orderImg.UniqueId = Guid.NewGuid();
                            orderImg.TypeId = (byte)1;
                            orderImg.TransnationaUniquelId = delivery_id;
                            orderImg.ImageUrl = imgUrl;
                            context.TransnationalExpressOrder2ImgageInfos.AddObject(orderImg);
                        }
                        catch (Exception e)
                        {
                        }
                    }
                    // One save for all rows that were added; if every upload failed, no rows were
                    // added.
                    context.SaveChanges();
                }
        }
        }
        #endregion
        #region 海外派送页

        /// <summary>
        /// 根据类型Id查询订单数量 【派送】
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="typeId"></param>
        /// <param name="recordId"></param>
        /// <param name="warehouse_id"></param>
        public Response.Admin.GetTransnationalOrderAmountByTypeResponse GetTransnationalOrderAmountByType(long userId, int typeId, Guid? recordId, int? warehouse_id)
        {
            Response.Admin.GetTransnationalOrderAmountByTypeResponse getTransnationalOrderAmountByTypeResponse = new Response.Admin.GetTransnationalOrderAmountByTypeResponse();
            try
            {
                // warehouse_id and recordId may be null. ADO.NET does not send a parameter whose
                // Value is null, so the procedure then falls back on its own defaults for them.
                System.Data.SqlClient.SqlParameter[] paras = new System.Data.SqlClient.SqlParameter[]
                {
                    new System.Data.SqlClient.SqlParameter("@UserId", userId),
                    new System.Data.SqlClient.SqlParameter("@TypeId", typeId),
                    new System.Data.SqlClient.SqlParameter("@WarehouseId", warehouse_id),
                    new System.Data.SqlClient.SqlParameter("@UniqueId", recordId),
                };
                System.Data.DataTable dt = Mellatec.Data.SqlClient.DB.GetData(Mellatec.Data.SqlClient.DB.DataBase.AbroadPortalMySqlServer, "GetTransnationalOrderAmountByType", paras);
                // The count is read from the first cell of the first row. An empty table or a null
                // cell leaves Count at its default; non-numeric text throws and returns an error
                // response.
                if (dt.Rows.Count > 0 && !string.IsNullOrEmpty(dt.Rows[0][0].ToString()))
                {
                    getTransnationalOrderAmountByTypeResponse.Count = int.Parse(dt.Rows[0][0].ToString());
                }
            }
            catch (Exception ex)
            {
                return ex.FollowException<Response.Admin.GetTransnationalOrderAmountByTypeResponse>();
            }
            return getTransnationalOrderAmountByTypeResponse;
        }
        /// <summary>
        /// 查询待派送订单列表
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        public Response.Admin.GetWaitTransnationalOrderListResponse GetWaitTransnationalOrderList(long? userId, int pageSize, int pageIndex, List<int> rights, int functionRight)
        {
            Response.Admin.GetWaitTransnationalOrderListResponse response = new Response.Admin.GetWaitTransnationalOrderListResponse();
            try
            {
                List<Mellatec.Api.Domain.Admin.WaitTransnationalOrder> waitTransnationalOrderList = new List<Mellatec.Api.Domain.Admin.WaitTransnationalOrder>();
                System.Data.SqlClient.SqlParameter[] paras = new System.Data.SqlClient.SqlParameter[]
                {
                  new System.Data.SqlClient.SqlParameter("@UserId", userId),
                  new System.Data.SqlClient.SqlParameter("@PageSize", pageSize),
                  new System.Data.SqlClient.SqlParameter("@PageIndex", pageIndex),

                };
                // Table 0 holds the page of orders and table 1 holds a single total-count cell.
                System.Data.DataSet ds = Mellatec.Data.SqlClient.DB.GetDataSet(Mellatec.Data.SqlClient.DB.DataBase.AbroadPortalMySqlServer, "GetWaitTransnationalOrderList", paras);
                System.Data.DataTable dt = ds.Tables[0];
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow r in dt.Rows)
                    {
                        Mellatec.Api.Domain.Admin.WaitTransnationalOrder waitTransnationalOrder = new Mellatec.Api.Domain.Admin.WaitTransnationalOrder();
                        // Each ternary turns a DBNull or empty column into "" so the string fields
                        // are never null.
                        waitTransnationalOrder.CustomerCode = !string.IsNullOrEmpty(r["CustomerCode"].ToString()) ? r["CustomerCode"].ToString() : "";
                        waitTransnationalOrder.OrderNo = !string.IsNullOrEmpty(r["OrderNo"].ToString()) ? r["OrderNo"].ToString() : "";
                        // The picker and dispatcher names come from the result columns named 拣货员
                        // and 派件员.
                        waitTransnationalOrder.PickUpPerson = !string.IsNullOrEmpty(r["拣货员"].ToString()) ? r["拣货员"].ToString() : "";
                        waitTransnationalOrder.LoadCarPerson = !string.IsNullOrEmpty(r["派件员"].ToString()) ? r["派件员"].ToString() : "";
                        waitTransnationalOrder.Status = !string.IsNullOrEmpty(r["Status"].ToString()) ? r["Status"].ToString() : "";
                        waitTransnationalOrder.StatuId = byte.Parse(r["StatuId"].ToString());
                        waitTransnationalOrder.WarehouseId = int.Parse(r["WarehouseId"].ToString());
                        waitTransnationalOrderList.Add(waitTransnationalOrder);
                        // The same list instance is assigned on every pass, so the result equals
                        // assigning it once; with no rows the property keeps its default.
                        response.WaitTransnationalOrderList = waitTransnationalOrderList;
                    }
                }
                // The total comes from the second table's first cell, independent of how many rows
                // the page returned; a missing table or row throws and returns an error response.
                response.TotalCount = int.Parse(ds.Tables[1].Rows[0][0].ToString());
            }
            catch (Exception ex)
            {
                return ex.FollowException<Response.Admin.GetWaitTransnationalOrderListResponse>();
            }
            return response;
        }

        /// <summary>
        /// 查询配送记录列表
        /// </summary>
        /// <returns></returns>
        public Response.Admin.GetWaitTransnationalOrderListResponse GetMyPickUpDeliveryRecordList(string page_size, string page_index, string start_date, string end_date, int ware_id, byte statu_id,
            long user_id)
        {
            Response.Admin.GetWaitTransnationalOrderListResponse response = new Response.Admin.GetWaitTransnationalOrderListResponse();
            try
            {
                List<Mellatec.Api.Domain.Admin.WaitTransnationalOrder> waitTransnationalOrderList = new List<Mellatec.Api.Domain.Admin.WaitTransnationalOrder>();
                // page_index must be numeric. If parsing fails, the catch below returns an error
                // response.
                int indexPage = int.Parse(page_index);
                System.Data.SqlClient.SqlParameter[] paras = new System.Data.SqlClient.SqlParameter[]
                {
                  new System.Data.SqlClient.SqlParameter("@PageSize",page_size),
                  new System.Data.SqlClient.SqlParameter("@PageIndex", indexPage>0?indexPage+1:1),
                  new System.Data.SqlClient.SqlParameter("@WarehouseId",ware_id),
                  new System.Data.SqlClient.SqlParameter("@StatuId",statu_id),
                  new System.Data.SqlClient.SqlParameter("@StartDate",start_date),
                  new System.Data.SqlClient.SqlParameter("@EndDate",end_date),
                  new System.Data.SqlClient.SqlParameter("@PickUper",user_id),
                };
                System.Data.DataSet ds = Mellatec.Data.SqlClient.DB.GetDataSet(Mellatec.Data.SqlClient.DB.DataBase.AbroadPortalMySqlServer, "dbo.GetPickUpDeliveryExpressListBySelf", paras);
                System.Data.DataTable dt = ds.Tables[0];
                if (dt.Rows.Count > 0)
                {
                    DateTime? LastRemindTime = null;
                    foreach (DataRow r in dt.Rows)
                    {
                        Mellatec.Api.Domain.Admin.WaitTransnationalOrder waitTransnationalOrder = new Mellatec.Api.Domain.Admin.WaitTransnationalOrder();
                        waitTransnationalOrder.CustomerCode = !string.IsNullOrEmpty(r["CustomerCode"].ToString()) ? r["CustomerCode"].ToString() : "";
                        waitTransnationalOrder.OrderNo = !string.IsNullOrEmpty(r["OrderNo"].ToString()) ? r["OrderNo"].ToString() : "";
                        waitTransnationalOrder.StatuId = byte.Parse(r["StatuId"].ToString());
                        // CreatedOn is a direct cast, so a null creation date throws
                        // InvalidCastException.
                        waitTransnationalOrder.CreatedOn = (DateTime)r["CreatedOn"];
                        waitTransnationalOrder.WarehouseId = int.Parse(r["WarehouseId"].ToString());
                        waitTransnationalOrder.WarehouseName = r["WarehouseName"].ToString();
                        // The pickup type text is read from the PickUpType column here, while
                        // GetMyWaitPickUpDeliveryList reads it from TypeName.
                        waitTransnationalOrder.PickUpType = r["PickUpType"].ToString();
                        waitTransnationalOrder.RemindCount = (int)r["RemindCount"];
                        waitTransnationalOrder.LastRemindTime = !string.IsNullOrEmpty(r["LastRemindTime"].ToString())
                            ? DateTime.Parse(r["LastRemindTime"].ToString())
                            : LastRemindTime;
                        waitTransnationalOrderList.Add(waitTransnationalOrder);
                    }

                    // Assigned only when rows exist; an empty page leaves the list at its default
                    // while TotalCount is still set.
                    response.WaitTransnationalOrderList = waitTransnationalOrderList;
                }
                // The second result table must hold the total count row. Without it, the catch
                // returns an error response.
                response.TotalCount = int.Parse(ds.Tables[1].Rows[0][0].ToString());
            }
            catch (Exception ex)
            {
                return ex.FollowException<Response.Admin.GetWaitTransnationalOrderListResponse>();
            }
            return response;
        }
        /// <summary>
        /// 获取待配送列表
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public Response.Admin.GetWaitTransnationalOrderListResponse GetMyWaitPickUpDeliveryList(long userId, string language)
        {
            Response.Admin.GetWaitTransnationalOrderListResponse response = new Response.Admin.GetWaitTransnationalOrderListResponse();
            try
            {
                List<Mellatec.Api.Domain.Admin.WaitTransnationalOrder> waitTransnationalOrderList = new List<Mellatec.Api.Domain.Admin.WaitTransnationalOrder>();
                List<AdminPickUpType> adminPickUpTypes = new List<AdminPickUpType>();
                System.Data.SqlClient.SqlParameter[] paras = new System.Data.SqlClient.SqlParameter[]
                {
                  new System.Data.SqlClient.SqlParameter("@PickUper",userId),
                  new System.Data.SqlClient.SqlParameter("@Language",language)
                };
                // Returns two tables: table 0 holds the user's waiting orders and table 1 holds
                // one row per pickup type with its count.
                System.Data.DataSet ds = Mellatec.Data.SqlClient.DB.GetDataSet(Mellatec.Data.SqlClient.DB.DataBase.AbroadPortalMySqlServer, "GetUserWaitPickUpDeliveryList", paras);
                System.Data.DataTable dt = ds.Tables[0];
                if (dt.Rows.Count > 0)
                {
                    DateTime? LastRemindTime = null;
                    foreach (DataRow r in dt.Rows)
                    {
                        Mellatec.Api.Domain.Admin.WaitTransnationalOrder waitTransnationalOrder = new Mellatec.Api.Domain.Admin.WaitTransnationalOrder();
                        waitTransnationalOrder.CustomerCode = !string.IsNullOrEmpty(r["CustomerCode"].ToString()) ? r["CustomerCode"].ToString() : "";
                        waitTransnationalOrder.OrderNo = !string.IsNullOrEmpty(r["OrderNo"].ToString()) ? r["OrderNo"].ToString() : "";
                        waitTransnationalOrder.StatuId = byte.Parse(r["StatuId"].ToString());
                        waitTransnationalOrder.CreatedOn = (DateTime)r["CreatedOn"];
                        waitTransnationalOrder.WarehouseId = int.Parse(r["WarehouseId"].ToString());
                        waitTransnationalOrder.WarehouseName = r["WarehouseName"].ToString();
                        // The order's pickup type name comes from TypeName, the same column that
                        // labels the groups in table 1.
                        waitTransnationalOrder.PickUpType = r["TypeName"].ToString();
                        waitTransnationalOrder.RemindCount = (int)r["RemindCount"];
                        waitTransnationalOrder.LastRemindTime = !string.IsNullOrEmpty(r["LastRemindTime"].ToString())
                            ? DateTime.Parse(r["LastRemindTime"].ToString())
                            : LastRemindTime;
                        waitTransnationalOrderList.Add(waitTransnationalOrder);
                        response.WaitTransnationalOrderList = waitTransnationalOrderList;
                    }
                }

                // Unlike the other list methods, this one sets no TotalCount; table 1 supplies
                // per-type counts instead, and reading it throws if the procedure returns only one
                // table.
                var tableType = ds.Tables[1];
                if (tableType.Rows.Count > 0)
                {
                    foreach (DataRow r in tableType.Rows)
                    {
                        Mellatec.Api.Domain.Admin.AdminPickUpType adminPickUpType = new Mellatec.Api.Domain.Admin.AdminPickUpType();
                        adminPickUpType.PickUpType = r["TypeName"].ToString();
                        // Count passes through its string form, so a null count makes int.Parse
                        // throw, which returns an error response.
                        adminPickUpType.Count = int.Parse(r["Count"].ToString());
                        adminPickUpTypes.Add(adminPickUpType);
                    }
                    // Assigned only when the type table has rows; otherwise TypeList keeps its
                    // default.
                    response.TypeList = adminPickUpTypes;
                }
            }
            catch (Exception ex)
            {
                return ex.FollowException<Response.Admin.GetWaitTransnationalOrderListResponse>();
            }
            return response;
        }
        #endregion
    }
}
