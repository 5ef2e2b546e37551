/*
 * Handles delivery-task operations: returning a loaded home-delivery order to the warehouse,
 * setting a loading record's expected send time, listing loading, transfer-loading and courier
 * task records, reading waybill numbers by type, and recording box pick-ups by serial number. The
 * entity-based methods open an ErpEntities context, validate the rows they need, change entities
 * and commit everything with one SaveChanges. The list methods call stored procedures on the GxWDB
 * database and map the returned tables into response lists. SetOrderReturnWarehouse has
 * CreateExpressSignFailed add a sign-failed row to the same context before saving, and sends the
 * SMS and queue message only after the save succeeds. Every public method turns any exception into
 * an error response through ApiUtils.FollowException.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Mellatec;
using Mellatec.Api.Domain.Admin;
using Mellatec.Api.Enums;
using Mellatec.Api.Response.Admin;
using Mellatec.Data.SqlClient;
using Mellatec.Portal.ApiClient;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Portal.Utils;
using Mellatec.Server;
using Mellatec.Server.Services;
using Mellatec.Server.Services.Contracts;
using Mellatec.Utilities;
using System.Data.SqlClient;
using System.Data;
using Loda.Framework.Rabbit;
using Mellatec.Api.Response;
using Mellatec.Data.Passport.SqlClient;


namespace PelbeRex.AdminApi.Core
{
    public partial class AdminManage
    {
        #region 将在途订单设置成返仓
        /// <summary>
        /// 将在途订单设置成返仓
        /// </summary>
        /// <param name="orderNo"></param>
        /// <param name="reason_id"></param>
        /// <param name="remark"></param>
        /// <param name="language"></param>
        /// <param name="user_id"></param>
        /// <param name="user_name"></param>
        /// <returns></returns>
        public GetTransnationalOrderDetailResponse SetOrderReturnWarehouse( string orderNo,byte reason_id, string remark, string language, long user_id, string user_name)
        {
            // On success this response is returned as created; the method's effects are the saved
            // rows and the notifications.
            var response = new GetTransnationalOrderDetailResponse();
            try
            {
                using (var db = new ErpEntities())
                {
                    var notifyService = Kernel.GetService<INotifyService>();
                    var order = db.TransnationalExpressOrders.FirstOrDefault(p => p.OrderNo == orderNo);
                    if (order == null)
                        throw new MellatecException("未找到配送信息");
                    // The duplicate check runs before the delivery-type and Loaded checks, so an
                    // order already set to FailedToPickUp gets the repeat message rather than the
                    // "load first" message.
                    if (order.StatuId == (byte)TransnationalExpressOrderStatu.FailedToPickUp)
                        throw new MellatecException("已更改成返仓问题件，请勿重复设置");
                    if (order.PickUpTypeId!=(byte)PickUpEnum.HomePickUp)
                        throw new MellatecException("只有配送单才能操作返仓件！");
                    // Only a home-delivery order in Loaded status can be returned; any other
                    // status is rejected here.
                    if(order.StatuId!=(byte)TransnationalExpressOrderStatu.Loaded)
                        throw new MellatecException("请先完成装车才能操作返仓件！");
                    var Customer = db.Customers.FirstOrDefault(p => p.CustomerCode == order.CustomerCode);
                    if (Customer == null)
                        throw new MellatecException("未找到客户信息");
                    // Start of the current day in UTC+8: the server's UTC time is shifted eight
                    // hours and cut to midnight, so 17:30 UTC becomes 01:30 on the next day and
                    // the cutoff is 00:00 of that day.
                    DateTime nowdate = DateTime.UtcNow.AddHours(8).Date;
                    // Only today's sign-failed rows are read, newest first, so First() below is
                    // the latest attempt. These rows are written only when the customer has an
                    // express platform, so the daily and three-hour limits below apply only to
                    // such orders.
                    var exSignFailed = db.TransnationalExpressSignFaileds.Where(x => x.TransnationalId == order.TransnationalId && x.FailedOn >= nowdate).OrderByDescending(x => x.FailedOn).ToList();
                    // Three rows already written today block the fourth return of the day.
                    if (exSignFailed != null && exSignFailed.Count >=3)
                    {
                        throw new MellatecException("该配送单今日已操作返仓3次，不允许再次设置，请完成配送！");
                    }
                    if (exSignFailed != null && exSignFailed.Count > 0)
                    {
                        // The gap is measured only against today's rows; a return at 23:00 does
                        // not block one at 00:30, because the earlier row falls before the cutoff.
                        var lastTime = exSignFailed.First().FailedOn.Value;
                        var nowTime = DateTime.UtcNow.AddHours(8);
                        // Both times use the same UTC+8 shift, so the difference is in real hours;
                        // a last return at 10:00 and a retry at 11:30 give 1.5, which is rejected
                        // and reported as "1.5" through the F1 format.
                        var hours = (nowTime - lastTime).TotalHours;
                        if (hours < 3)
                        {
                            throw new MellatecException($"距离上次操作返仓不足3小时（已过{hours:F1}小时），请稍后再试！");
                        }
                    }
                    // After this change, the first guard rejects further returns until some other
                    // operation moves the order out of FailedToPickUp.
                    order.StatuId = (byte)TransnationalExpressOrderStatu.FailedToPickUp;
                    order.RecordId = null;//返仓去掉派送仓单

                    // History entry for the return. After saving, its UniqueId is excluded when
                    // the code looks for earlier returns of the same order.
                    TransnationalOrderOperationRecord opration = new TransnationalOrderOperationRecord
                    {
                        UniqueId = Guid.NewGuid(),
                        TransnationalId = order.TransnationalId,
                        TypeId = (byte)TransnationalExpressOrderStatu.FailedToPickUp,
                        OperationTime = DateTime.Now,
                        OperationById = user_id,
                        OperationByName = user_name,
                        ReasonId = reason_id,
                        Remark = remark,
                    };
                    db.TransnationalOrderOperationRecords.AddObject(opration);

                    //添加一条仓单供出仓扫描
                    TransnationalOrderOperationRecord transferObj = new TransnationalOrderOperationRecord()
                    {
                        UniqueId = Guid.NewGuid(),
                        TransnationalId = order.TransnationalId,
                        TypeId = (byte)TransnationalExpressOrderStatu.Sending,
                        OperationTime = DateTime.UtcNow.AddHours(8),
                        OperationById = user_id,
                        OperationByName = user_name,
                        ReasonId = reason_id,
                        Remark = remark,
                    };
                    // Both operation records, the status change and the sign-failed row are
                    // committed together by the single SaveChanges below.
                    db.TransnationalOrderOperationRecords.AddObject(transferObj);
                    //获取该订单需要出仓的包裹条码
                    var BoxSerialNo = db.TransnationalExpressOrderItems.Join(db.StockOutBoxes, a => a.BoxId, b => b.BoxId, (a, b) => new { a, b })
                        .Where(h => h.a.TransnationalId == order.TransnationalId
                        && h.b.TargetWarehouseId == null)
                        .Select(h => h.b.BoxSerialNo).FirstOrDefault();

                    // BoxSerialNo is the first box of the order whose TargetWarehouseId is null,
                    // or null if there is none, and it is stored as the row's ExpressNo. Without a
                    // platform, failedObj stays a blank instance that is never added to the
                    // context. Its ExpressNo is then null, and the notification block after saving
                    // is skipped; the same happens when a platform exists but no box matched.
                    TransnationalExpressSignFailed failedObj = new TransnationalExpressSignFailed();
                    var platform = db.ExpressPlatforms.FirstOrDefault(x => x.CustomerCode == order.CustomerCode);
                    // The helper adds the row to this context without saving it, so it is
                    // committed by the SaveChanges below; user_id is narrowed to int here.
                    if (platform != null)
                        failedObj = CreateExpressSignFailed(db, reason_id, remark, order.TransnationalId, order.OrderNo, BoxSerialNo, (int)user_id, platform.PlatformType);
                    // Notifications are sent only after the database changes have been committed.
                    if (db.SaveChanges() > 0)
                    {
                        if (failedObj != null && !string.IsNullOrEmpty(failedObj.ExpressNo))
                        {
                            //同一个订单，如果超过一次，只发送一次短信
                            var operationRecords = db.TransnationalOrderOperationRecords.Where(x => x.UniqueId != opration.UniqueId && x.TransnationalId == order.TransnationalId && x.TypeId == (byte)TransnationalExpressOrderStatu.FailedToPickUp).ToList();
                            // The record just saved is excluded, so an empty result means this is
                            // the order's first return; the customer gets the SMS once, however
                            // often the order is returned.
                            if (operationRecords == null || operationRecords.Count == 0)
                            {
                                var phone = string.Empty;
                                // Warehouse data comes from a separate Passport context; the phone
                                // is the warehouse of the order being returned.
                                using (var ppedb = new PassportEntities())
                                {
                                    var warehouse = ppedb.Warehouses.FirstOrDefault(x => x.WarehouseId == order.WarehouseId);
                                    phone = warehouse.Tel;
                                }
                                var sendSmsMsg = Kernel.GetService<ISmsService>();
                                var emailSendService = Kernel.GetService<IEmailSendService>();
                                // The SMS text comes from the customer's front website template,
                                // using the SMS_UPDATEARRIVETIME class and the "KH" key.
                                var model = emailSendService.GetMobileTemplate(Customer.FrontWebsiteId, MailClass.SMS_UPDATEARRIVETIME, "KH");

                                // The {phone} placeholder in the template is filled with the
                                // warehouse telephone, and the text is sent to the mobile number
                                // stored on the order.
                                model.HtmlMsg = model.HtmlMsg.Replace("{phone}", phone);
                                sendSmsMsg.SendSms(Customer.FrontWebsiteId, order.Mobile, model.HtmlMsg, false);
                            }

                            // Only platform type 1 gets a queue message, and it is published
                            // whether or not the SMS was sent.
                            if (platform != null && platform.PlatformType == 1)
                            {
                                // A producer is built on each call from the EndParcelSignFailed
                                // constants, using a direct exchange and binding the queue and
                                // routing key.
                                var rebbitClient = new RabbitProducerBuilder().SetExchange(Mellatec.Api.RabbitMqExchangeAndKeyConst.EndParcelSignFailed.Exchange, "direct", false).
                                                    SetQueue(Mellatec.Api.RabbitMqExchangeAndKeyConst.EndParcelSignFailed.Queue).
                                                    SetRoutingKey(Mellatec.Api.RabbitMqExchangeAndKeyConst.EndParcelSignFailed.RoutingKey).
                                                    Build();
                                // The payload is a JSON array holding one Guid, the UniqueId of
                                // the sign-failed row just saved.
                                rebbitClient.PublishMessage(JsonConvert.SerializeObject(new List<Guid>() { failedObj.UniqueId }), 0);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception, including the validation messages above, becomes an error
                // response, and nothing is saved if the throw comes before SaveChanges.
                return ApiUtils.FollowException<GetTransnationalOrderDetailResponse>(ex);
            }
            return response;
        }
        /// <summary>
        /// Builds a sign-failed row whose status code depends on the platform type, the reason id
        /// and how many earlier rows the order has, then adds it to the caller's context; the
        /// caller must call SaveChanges.
        /// </summary>
        private TransnationalExpressSignFailed CreateExpressSignFailed(ErpEntities db,
            byte reasonId, string remark, long transnationalId, string orderNo, string expressNo, int user_id,int platformType)
        {
            // Counts the order's sign-failed rows across all days, unlike the caller's check,
            // which counts today's rows only.
            var number = db.TransnationalExpressSignFaileds.Where(x => x.TransnationalId == transnationalId).Count();
            var failedStatus = string.Empty;
            // The attempt number of the row being created; with two earlier rows it is 3.
            var failedNumber = number + 1;
            // Platform types other than 1 and 3 match neither branch and leave FailedStatus as an
            // empty string.
            if (platformType == 1)
            {
                
                if (reasonId == 1)//客户拒收 客户要求取消订单
                {
                    failedStatus = "5523";
                }
                else if (reasonId == 2)//客户拒收 客户不满业务员服务
                {
                    failedStatus = "5526";
                }
                else
                {
                    failedStatus = "5523";//默认客户拒收
                }
                // For type 1 the third attempt replaces the reason code: failedNumber 3 gives
                // "5532" whatever the reason id.
                if (failedNumber >= 3)
                {
                    failedStatus = "5532";
                }
            }
            if (platformType == 3)
            {
                
                if (reasonId == 1)//客户拒收 客户要求取消订单
                {
                    failedStatus = "FAIL_101";
                }
                else if (reasonId == 2)//客户拒收 客户不满业务员服务
                {
                    failedStatus = "FAIL_103";
                }
                else
                {
                    failedStatus = "FAIL_110";
                }
                // For type 3 the comparison is strict, so attempt 3 keeps its reason code and
                // attempt 4 becomes "REJECTION_200".
                if (failedNumber > 3)
                {
                    failedStatus = "REJECTION_200";
                }
            }
            //插入配送失败数据
            TransnationalExpressSignFailed expFailedObj = new TransnationalExpressSignFailed()
            {
                UniqueId = Guid.NewGuid(),
                TransnationalId = transnationalId,
                OrderNo = orderNo,
                ExpressNo = expressNo,
                FailedNumber = number + 1,
                FailedStatus = failedStatus,
                FailedReasons = remark,
                FailedOn = DateTime.UtcNow.AddHours(8),
                CreateOn = DateTime.UtcNow.AddHours(8),
                CreatedById = user_id,
                IsSend = false
            };
            // FailedOn uses the same UTC+8 clock as the caller's daily window, so this row counts
            // toward today's limit. IsSend starts false.
            db.TransnationalExpressSignFaileds.AddObject(expFailedObj);
            return expFailedObj;
        }
        #endregion



        #region 设置预计配送时间
        /// <summary>
        /// 设置预计配送时间
        /// </summary>
        /// <param name="record_id"></param>
        /// <param name="expect_time"></param>
        /// <param name="language"></param>
        /// <param name="user_name"></param>
        /// <param name="user_id"></param>
        /// <returns></returns>
        public LoadCarResponse SetLoadCarExpectSendTime(Guid record_id, DateTime expect_time, string language, long user_id, string user_name)
        {
            var response = new LoadCarResponse();
            try
            {
                using (var db = new ErpEntities())
                {
                    // The loading record is looked up by its UniqueId; a missing record throws the
                    // localized not-exist error.
                    var record = db.AbroadStockOutCardRecords.FirstOrDefault(p => p.UniqueId == record_id);
                    if (record == null)
                        throw new MellatecException(300, (int)Modules.Console, (int)ConsoleCode.CodeWhenNotExist, language);
                    // The expected send time can be written only once; a record that already has
                    // one is rejected.
                    if (record.ExpectSendTime.HasValue)
                    {
                        throw new Exception("已设置预计派送时间，请勿重复设置");
                    }
                    // The time must be strictly after the server's local clock; a value equal to
                    // now is rejected.
                    if (expect_time <= System.DateTime.Now)
                    {
                        throw new Exception("预计派送时间不能晚于当前时间");
                    }
                    // The time is stored with the user's id and name, and all three are saved
                    // together.
                    record.ExpectSendTime = expect_time;
                    record.ExpectSendById = user_id;
                    record.ExpectSendByName = user_name;
                    db.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<LoadCarResponse>(ex);
            }
            return response;
        }
        #endregion

        #region 获取在途订单详细--运单扫描停留最远一站(获取详情或者获取网点的每个状态的运单号)
        /// <summary>
        /// 获取在途订单详细--运单扫描停留最远一站(获取详情或者获取网点的每个状态的运单号)
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="typeId"></param>
        /// <param name="recordId"></param>
        /// <returns></returns>
        public GetTransnationalOrderDetailByTypeResponse GetTransnationalOrderDetailByType(long userId, int typeId, Guid? recordId)
        {
            var response = new GetTransnationalOrderDetailByTypeResponse();
            try
            {
                // recordId may be null and is passed to the procedure as given; userId and typeId
                // select which waybill numbers it returns.
                SqlParameter[] param = { new SqlParameter("@UserId", userId), new SqlParameter("@TypeId", typeId), new SqlParameter("@UniqueId", recordId) };
                // Only the ExpressNo column of the returned table is read.
                DataTable details = DB.GetData(DB.DataBase.GxWDB, "GetTransnationalOrderDetailByType", param);
                List<string> expressNos = new List<string>();
                foreach (DataRow item in details.Rows)
                {
                    // A DBNull cell converts to an empty string, so every row adds one entry, and
                    // empty numbers stay in the list.
                    string express_no = string.IsNullOrEmpty(item["ExpressNo"].ToString()) == false ? item["ExpressNo"].ToString() : "";
                    expressNos.Add(express_no);
                }
                response.List = expressNos;
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<GetTransnationalOrderDetailByTypeResponse>(ex);
            }
            return response;
        }
        #endregion

        #region 获取装车记录
        /// <summary>
        /// 获取装车记录
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="wareHouseId"></param>
        /// <param name="startDate">操作开始日期</param>
        /// <param name="endDate">操作结束日期</param>
        /// <param name="user_id"></param>
        /// <returns></returns>
        public LoadCarListResponse GetLoadCarlist(int pageSize, int pageIndex, int wareHouseId,
            string startDate, string endDate, long user_id, bool is_all)
        {
            var response = new LoadCarListResponse();
            try
            {
                long? creID = null;
                // When is_all is false the list is limited to records created by the caller; when
                // it is true @UserId is null.
                if (is_all != true)
                {
                    creID = user_id;
                }

                SqlParameter[] param = {
                    new SqlParameter("@PageSize", pageSize),
                    new SqlParameter("@PageIndex", pageIndex),
                    new SqlParameter("@WarehouseId", wareHouseId),
                    new SqlParameter("@StartDate", startDate),
                    new SqlParameter("@EndDate", endDate),
                    new SqlParameter("@UserId",creID),
              };

                // The procedure returns two tables: Tables[0] holds the page rows and Tables[1] a
                // single cell with the total count.
                var stocklist = DB.GetDataSet(DB.DataBase.GxWDB, "dbo.GetAbroadStockOutCardRecordList", param);
                // An empty Tables[1] throws, and the catch turns it into an error response.
                response.Count = Convert.ToInt32(stocklist.Tables[1].Rows[0][0]);

                var datatable = stocklist.Tables[0];
                List<LoadCar> orderlist = new List<LoadCar>();
                foreach (DataRow item in datatable.Rows)
                {
                    LoadCar order = new LoadCar();
                    order.SerialNo = string.IsNullOrEmpty(item["SerialNo"].ToString()) == false ? item["SerialNo"].ToString() : "";
                    order.OperationName = string.IsNullOrEmpty(item["CreatedByName"].ToString()) == false ? item["CreatedByName"].ToString() : "";
                    // CreatedOn, UniqueId and WarehouseId are parsed without fallback; a null or
                    // malformed value in any row throws and fails the whole page.
                    order.OperationTime = DateTime.Parse(item["CreatedOn"].ToString());
                    order.WareHouseName = string.IsNullOrEmpty(item["WareHouseName"].ToString()) == false ? item["WareHouseName"].ToString() : "";
                    order.UniqueId = Guid.Parse(item["UniqueId"].ToString());
                    order.WarehouseId = int.Parse(item["WarehouseId"].ToString());
                    // StatuName is copied without the empty-string check, so a DBNull value
                    // becomes an empty string.
                    order.StatuName = item["StatuName"].ToString();
                    orderlist.Add(order);
                }
                response.List = orderlist;

            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<LoadCarListResponse>(ex);
            }
            return response;
        }
        #endregion

        #region 转运管理-- 转运装车记录Sql方式
        /// <summary>
        /// 转运管理-- 转运装车记录Sql方式
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="wareHouseId"></param>
        /// <param name="targetId"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="user_id"></param>
        /// <param name="is_all"></param>
        /// <returns></returns>
        public TransferLoadListResponse GetTransferLoadCarlist(int pageSize, int pageIndex, int wareHouseId,
            int? targetId, string startDate, string endDate, string orderNo, string collectNo, string boxNo, string exOrderNo, string collectBoxNo, long user_id, bool is_all)
        {
            var response = new TransferLoadListResponse();
            try
            {
                long? creID = null;
                // The same is_all rule as in GetLoadCarlist: false restricts the list to the
                // caller's own records.
                if (is_all != true)
                {
                    creID = user_id;
                }
                // A positive pageIndex is lowered by one before it is sent, so 1 is sent as 0 and
                // 3 as 2; a value of 0 or less is sent unchanged.
                if (pageIndex > 0)
                {
                    pageIndex--;
                }

                // The order, external order, collect order, box and collect box filters are passed
                // as given; targetId may be null.
                SqlParameter[] param = {
                    new SqlParameter("@PageSize", pageSize),
                    new SqlParameter("@PageIndex", pageIndex),
                    new SqlParameter("@WarehouseId", wareHouseId),
                    new SqlParameter("@TargetWarehouseId", targetId),
                    new SqlParameter("@StartDate", startDate),
                    new SqlParameter("@EndDate", endDate),
                    new SqlParameter("@OrderNo", orderNo),
                    new SqlParameter("@ExOrderNo", exOrderNo),
                    new SqlParameter("@CollectOrderNo", collectNo),
                    new SqlParameter("@BoxSerialNo", boxNo),
                    new SqlParameter("@CollBoxNo", collectBoxNo),
                    new SqlParameter("@UserId",creID),
              };

                var stocklist = DB.GetDataSet(DB.DataBase.GxWDB, "dbo.GetAbroadTransferLoadCarList", param);
                // As with the loading list, Tables[1] holds the total count and Tables[0] the page
                // rows.
                response.Count = Convert.ToInt32(stocklist.Tables[1].Rows[0][0]);

                // Rows are mapped to LoadCar with the generic ToList extension instead of the
                // per-column loop used by the other list methods.
                response.List = stocklist.Tables[0].ToList<LoadCar>();

            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<TransferLoadListResponse>(ex);
            }
            return response;
        }
        #endregion

        #region 获取派件任务记录
        /// <summary>
        /// 获取派件任务记录
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="statu_id"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="user_id"></param>
        /// <returns></returns>
        public LoadCarListResponse GetMyPickUpDeliveryOrderList(int pageSize, int pageIndex, byte statu_id,
            string startDate, string endDate, long user_id)
        {
            var response = new LoadCarListResponse();
            try
            {
                // Unlike GetLoadCarlist, no warehouse id is sent, and pageIndex is passed
                // unchanged without the decrement done in the transfer list.
                SqlParameter[] param = {
                    new SqlParameter("@PageSize", pageSize),
                    new SqlParameter("@PageIndex", pageIndex),
                    new SqlParameter("@StartDate", startDate),
                    new SqlParameter("@EndDate", endDate),
                    new SqlParameter("@UserId",user_id),
                    new SqlParameter("@StatuId", statu_id),
              };

                // Reuses the loading record procedure without a warehouse parameter, with the
                // caller's id always set and filtered by statu_id.
                var stocklist = DB.GetDataSet(DB.DataBase.GxWDB, "dbo.GetAbroadStockOutCardRecordList", param);
                // Tables[1] carries the total count used for paging.
                response.Count = Convert.ToInt32(stocklist.Tables[1].Rows[0][0]);

                var datatable = stocklist.Tables[0];
                List<LoadCar> orderlist = new List<LoadCar>();
                foreach (DataRow item in datatable.Rows)
                {
                    LoadCar order = new LoadCar();
                    order.SerialNo = string.IsNullOrEmpty(item["SerialNo"].ToString()) == false ? item["SerialNo"].ToString() : "";
                    order.OperationName = string.IsNullOrEmpty(item["CreatedByName"].ToString()) == false ? item["CreatedByName"].ToString() : "";
                    // The same strict parsing as in GetLoadCarlist applies here, so a bad
                    // CreatedOn, UniqueId or WarehouseId value fails the whole request.
                    order.OperationTime = DateTime.Parse(item["CreatedOn"].ToString());
                    order.WareHouseName = string.IsNullOrEmpty(item["WareHouseName"].ToString()) == false ? item["WareHouseName"].ToString() : "";
                    order.UniqueId = Guid.Parse(item["UniqueId"].ToString());
                    order.WarehouseId = int.Parse(item["WarehouseId"].ToString());
                    order.StatuName = item["StatuName"].ToString();
                    orderlist.Add(order);
                }
                response.List = orderlist;
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<LoadCarListResponse>(ex);
            }
            return response;
        }
        #endregion

        #region 自提货台取货
        /// <summary>
        ///  条码号套，自提直接装车，待装车-已出仓
        /// </summary>
        /// <param name="boxserial_no"></param>
        /// <param name="order_no"></param>
        /// <param name="userId"></param>
        /// <param name="userName"></param>
        /// <param name="language"></param>
        /// <returns></returns>
        public PickGoodsByBoxSerailResponse PickGoodsByBoxSerail(string boxserial_no,
            string order_no, long userId, string userName, string language)
        {
            var response = new PickGoodsByBoxSerailResponse();
            try
            {
                using (var db = new ErpEntities())
                {
                    // The order is matched by order number; a missing order throws a localized
                    // error that includes the number.
                    var order = db.TransnationalExpressOrders.FirstOrDefault(p => p.OrderNo == order_no);
                    if (order == null)
                    {
                        throw new MellatecException(300, (int)Modules.TransportationMgt, (int)TransportationCode.OrderNotFoundWhentakingGoodsbyboxSerialn, language,
                            new object[] { order_no });
                    }
                    // Only a box whose TargetWarehouseId is null is matched, so a box already
                    // assigned to a transfer cannot be picked here.
                    var box = db.StockOutBoxes.FirstOrDefault(p => p.BoxSerialNo == boxserial_no && p.TargetWarehouseId == null);
                    if (box == null)
                    {
                        throw new MellatecException(300, (int)Modules.TransportationMgt, (int)TransportationCode.CanNotFindBoxByBoxSerialWhentakingGoodsByBoxSerialNo, language,
                           new object[] { boxserial_no });
                    }
                    // The box must belong to this order; otherwise the error reports both the box
                    // serial and the order number.
                    var item = db.TransnationalExpressOrderItems.FirstOrDefault(p => p.BoxId == box.BoxId && p.TransnationalId == order.TransnationalId);
                    if (item == null)
                    {
                        throw new MellatecException(300, (int)Modules.TransportationMgt, (int)TransportationCode.CanNotFindBoxInTransnationOrderByBoxSerialNoWhentakingGoodsByBoxSerialNo, language,
                            new object[] { boxserial_no, order_no });
                    }
                    // Scanning the same box again overwrites the picker and the pick time.
                    item.PickById = userId;
                    item.PickByName = userName;
                    item.PickOn = DateTime.Now;

                    // This query reads the database, where this item's new PickOn is not saved
                    // yet, so the scanned box is excluded by BoxId; any other unpicked item means
                    // the order is not complete.
                    var lastBoxItem = db.TransnationalExpressOrderItems.FirstOrDefault(p => p.PickOn == null && p.TransnationalId == order.TransnationalId && p.BoxId != box.BoxId);
                    // When every box is picked the order moves to Loaded, or to HasBeenPickUp for
                    // self pick-up orders, and a matching history record is added.
                    if (lastBoxItem == null)
                    {
                        //等待装车-已取货
                        byte statu = (byte)TransnationalExpressOrderStatu.Loaded;
                        //如果是自提订单，订单已提货
                        if (order.PickUpTypeId == (byte)PickUpType.SelfPickUp)
                        {
                            statu = (byte)TransnationalExpressOrderStatu.HasBeenPickUp;
                        }
                        order.StatuId = statu;

                        TransnationalOrderOperationRecord opration = new TransnationalOrderOperationRecord();
                        opration.UniqueId = Guid.NewGuid();
                        opration.TransnationalId = order.TransnationalId;
                        // The history record type matches the status just set on the order.
                        opration.TypeId = statu;
                        opration.OperationTime = DateTime.Now;
                        opration.OperationById = userId;
                        opration.OperationByName = userName;
                        db.TransnationalOrderOperationRecords.AddObject(opration);
                    }

                    // Zero saved changes is reported as a failed operation through the localized
                    // error code.
                    if (db.SaveChanges() <= 0)
                    {
                        throw new MellatecException(300, (int)Modules.TransportationMgt, (int)TransportationCode.TaskWhentakingGoodsByBoxSerialNoOperationFailed, language);
                    }
                }
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<PickGoodsByBoxSerailResponse>(ex);
            }
            return response;
        }
        #endregion






    }
}
