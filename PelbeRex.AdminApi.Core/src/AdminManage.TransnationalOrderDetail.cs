/*
 * Looks up a transnational express order by order number or by a scanned code, and records its
 * arrival. The order number is resolved through `ErpEntities` queries and then passed to the
 * stored procedure `GetTransnationalOrderDetailByNew`. That procedure's result sets fill the
 * response: table 0 is the order header, table 1 the boxes, table 2 images and table 3 archive
 * images. `SendArriveAreaNotice` stamps the order's arrival time, adds an operation record, saves
 * both, and then notifies the customer. Each public method catches every exception and turns it
 * into an error response through `ApiUtils.FollowException`, so callers receive a response object
 * rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mellatec;
using Mellatec.Api.Response;
using Mellatec.Data.SqlClient;
using System.Data.SqlClient;
using Mellatec.Utilities;
using System.Data;
using Mellatec.Api.Response.Admin;
using Mellatec.Api.Domain;
using Mellatec.Api.Enums;

namespace PelbeRex.AdminApi.Core
{
    public partial class AdminManage
    {
        /// <summary>
        /// `orderNo` may be an order number or a scanned box serial. A box serial is mapped to its
        /// order number before the detail query runs. A null `orderNo` throws at `Contains`, and
        /// that error is returned as an error response.
        /// </summary>
        public GetTransnationalOrderDetailResponse GetTransnationalOrderDetail(string orderNo, string language)
        {  
            GetTransnationalOrderDetailResponse response = new GetTransnationalOrderDetailResponse();
            List<TransportBox> boxes = new List<TransportBox>();
            try {

                //orderNo [ 运单号 or 指定配送 ] 若指定配送筛扫描的箱子条形码 查询出来订单号
                using (var db = new ErpEntities())
                {
                    // The `Contains` test is ordinal and case-sensitive. Any input with an
                    // uppercase "P" anywhere in it is used unchanged as an order number. Anything
                    // else is first tried as a box serial.
                    if (!orderNo.Contains("P"))
                    {
                        // If the code is not a distribution service box, `orderNo` stays as
                        // entered and goes straight to the stored procedure.
                        var DistributionServiceBox = db.DistributionServiceBoxes.FirstOrDefault(p => p.BoxSerialNo == orderNo);
                        if (DistributionServiceBox != null)
                        {
                            // Only stock-out boxes with no target warehouse are used for the
                            // mapping. If there is no such box, the input is also passed on
                            // unchanged.
                            var bo = db.StockOutBoxes.FirstOrDefault(p => p.BoxSerialNo == orderNo && p.TargetWarehouseId == null);
                            if (bo != null)
                            {
                                // A box that needs freight but has no `PayFreightOn` value is
                                // rejected with a coded, localized error before any order lookup.
                                if (bo.IsNeedPayFreight)
                                {
                                    if (!bo.PayFreightOn.HasValue)
                                    {
                                        throw new MellatecException(100, 245, 19, language, new object[] { });
                                    }
                                }

                                // Backtracking orders are excluded. If no other order holds the
                                // box, `FirstOrDefault` yields null, and that null becomes the
                                // `@OrderNo` value.
                                orderNo = (from t1 in db.TransnationalExpressOrders
                                           join t2 in db.TransnationalExpressOrderItems on t1.TransnationalId equals t2.TransnationalId
                                           where t2.BoxId == bo.BoxId && t1.StatuId != (byte)ExpressOrderStatusEnum.BacktrackingOrder
                                           select t1.OrderNo).FirstOrDefault();
                            
                            }
                        }
                    }
                }

                // The entity context has been disposed by this point. The stored procedure runs
                // through the separate `DB` helper.
                SqlParameter[] paras = new SqlParameter[]{
                            new SqlParameter("@OrderNo", orderNo)
                };
                // Whenever table 0 has a row, the following code expects at least four result
                // tables in this order: header, boxes, images, archive images.
                DataSet ds = DB.GetDataSet(DB.DataBase.AdminWeb, "GetTransnationalOrderDetailByNew", paras);
                DataTable dt = ds.Tables[0];
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    // `DBNull.ToString()` returns an empty string, so each of these ternaries maps
                    // a NULL column to "" and returns any other value as its string form.
                    response.CustomerCode = !string.IsNullOrEmpty(dr["CustomerCode"].ToString()) ? dr["CustomerCode"].ToString() : "";
                    response.OrderNo = !string.IsNullOrEmpty(dr["OrderNo"].ToString()) ? dr["OrderNo"].ToString() : "";
                    response.PickUpPerson = !string.IsNullOrEmpty(dr["拣货员"].ToString()) ? dr["拣货员"].ToString() : "";
                    response.LoadCarPerson = !string.IsNullOrEmpty(dr["派件员"].ToString()) ? dr["派件员"].ToString() : "";
                    response.Status = !string.IsNullOrEmpty(dr["Status"].ToString()) ? dr["Status"].ToString() : "";
                    response.Address = !string.IsNullOrEmpty(dr["Address"].ToString()) ? dr["Address"].ToString() : "";
                    response.Mobile = !string.IsNullOrEmpty(dr["Mobile"].ToString()) ? dr["Mobile"].ToString() : "";
                    response.ReceiverName = !string.IsNullOrEmpty(dr["ReceiverName"].ToString()) ? dr["ReceiverName"].ToString() : "";
                    // These direct unboxing casts need non-NULL columns of exactly the type cast
                    // to, here byte. A NULL or a different type throws `InvalidCastException`,
                    // which becomes an error response.
                    response.StatuId = (byte)dr["StatuId"];
                    response.PickUpType = dr["PickUpType"].ToString();
                    response.PickUpTypeId = (byte)dr["PickUpTypeId"];
                    response.LatSize = dr["LatSize"].ToString();
                    response.LngSize = dr["LngSize"].ToString();
                    response.RemindCount = (int)dr["RemindCount"];
                    // The date is turned into a string and parsed back with the current culture.
                    // An empty value gives null.
                    response.LastRemindTime = !string.IsNullOrEmpty(dr["LastRemindTime"].ToString()) ? DateTime.Parse(dr["LastRemindTime"].ToString()) : (DateTime?)null;
                    // When the column is NULL, `DeliveryArriveTime` is left at the response's
                    // default. `SendArriveAreaNotice` sets this column once the arrival notice is
                    // sent.
                    if (!string.IsNullOrEmpty(dr["DeliveryArriveTime"].ToString()))
                    {
                        response.DeliveryArriveTime = (DateTime)dr["DeliveryArriveTime"];
                    }
                    //goods[BoxId=?,BoxVolume=?,BoxWeight=?]
                    DataTable dt1 = ds.Tables[1];
                    // Each row of table 1 becomes one `TransportBox`. An order with no box rows
                    // gets an empty list, not null.
                    foreach (DataRow dr1 in dt1.Rows)
                    {
                        TransportBox tbox = new TransportBox();
                        tbox.Serail = !string.IsNullOrEmpty(dr1["BoxSerialNo"].ToString()) ? dr1["BoxSerialNo"].ToString() : "";
                        // Weight and volume parse the column's string form. A NULL gives 0m, for
                        // example a NULL `BoxWeight` gives Weight = 0.
                        tbox.Weight = !string.IsNullOrEmpty(dr1["BoxWeight"].ToString()) ? decimal.Parse(dr1["BoxWeight"].ToString()) : 0m;
                        tbox.AbroadVolume = !string.IsNullOrEmpty(dr1["BoxVolume"].ToString()) ? decimal.Parse(dr1["BoxVolume"].ToString()) : 0m;
                        tbox.PickByName = !string.IsNullOrEmpty(dr1["PickByName"].ToString()) ? dr1["PickByName"].ToString() : "";
                        tbox.PickOn = string.IsNullOrEmpty(dr1["PickOn"].ToString()) ? (DateTime?)null : DateTime.Parse(dr1["PickOn"].ToString());
                        // A box counts as delivered exactly when its `PickOn` column is not NULL,
                        // so `IsDelivery` and `PickOn` always agree.
                        tbox.IsDelivery = !string.IsNullOrEmpty(dr1["PickOn"].ToString());
                        boxes.Add(tbox);
                    }

                    response.Boxes = boxes;

                    DataTable dt2 = ds.Tables[2];
                    var ImgUrls = new List<string>();
                    foreach (DataRow dr2 in dt2.Rows)
                    {
                        // Rows with a NULL `ImageUrl` still add an entry (""), so the list has one
                        // item per row of table 2.
                        string url = !string.IsNullOrEmpty(dr2["ImageUrl"].ToString()) ? dr2["ImageUrl"].ToString() : "";
                        ImgUrls.Add(url);
                    }
                    //文件归档
                    DataTable dt3 = ds.Tables[3];
                    var ArchiveImgUrls = new List<string>();
                    foreach (DataRow dr3 in dt3.Rows)
                    {
                        // Archive images follow the same rule: one entry per row of table 3, with
                        // "" for NULL.
                        string url = !string.IsNullOrEmpty(dr3["ImageUrl"].ToString()) ? dr3["ImageUrl"].ToString() : "";
                        ArchiveImgUrls.Add(url);
                    }
                    response.ImgUrls = ImgUrls;
                    response.ArchiveImgUrls = ArchiveImgUrls;

                }
                else
                {
                    // No header row means the order was not found. The localized `OrderNotExist`
                    // error carries the resolved `orderNo`.
                    throw new MellatecException(300, LangModule.Common, (int)CommonLangCode.OrderNotExist, language, new object[] { orderNo });
                }

            } catch (Exception ex) {
                // Every failure, including MellatecException and parse or cast errors, is returned as
                // an error response rather than thrown.
                return Mellatec.Portal.ApiClient.Helpers.ApiUtils.FollowException<GetTransnationalOrderDetailResponse>(ex);
            }

            // Reached only on success, with the response fully populated.
            return response;
        }

        /// <summary>
        /// Resolves a self-pickup barcode within warehouse `wareId` and returns the same detail
        /// shape as `GetTransnationalOrderDetail`. With `typeId` 1 the barcode is a 6-character
        /// random code followed by a customer id. Any other `typeId` treats the barcode as a
        /// stock-out box serial.
        /// </summary>
        public GetTransnationalOrderDetailResponse GetTransnationalOrderByPickUpSelf(string selfBarCode, byte typeId, int wareId, string language)
        {
            GetTransnationalOrderDetailResponse response = new GetTransnationalOrderDetailResponse();
            List<TransportBox> boxes = new List<TransportBox>();
            try
            {
            
                //orderNo [ 运单号 or 指定配送 ] 若指定配送筛扫描的箱子条形码 查询出来订单号
                var orderNo = selfBarCode;
                using (var db = new ErpEntities())
                {
                    if (typeId == 1)
                    {
                        // Only orders created within the last ten months, counted from now, can
                        // match the random code.
                        var limitDate = DateTime.Now.AddMonths(-10);
                        if (selfBarCode.Length < 6)
                        {
                            // Codes shorter than 6 characters are rejected before `Substring`
                            // could throw.
                            throw new Exception("条形码格式不正确");
                        }
                        // For example, "AB12CD4711" splits into random code "AB12CD" and customer
                        // id 4711.
                        string randomCode  = selfBarCode.Substring(0, 6);
                        var trimmedCode = selfBarCode.Trim();
                        var customerIdText = trimmedCode.Remove(0, 6);
                        // A barcode of exactly 6 characters leaves an empty remainder, and
                        // `long.Parse` then throws a `FormatException`, as it does for any
                        // non-numeric remainder.
                        var customerId = long.Parse(customerIdText);
                        var customer = db.Customers.FirstOrDefault(p => p.CustomerId == customerId);
                        if (customer == null)
                        {
                            throw new MellatecException("未找到客户信息");
                        }
                        // The order must match the random code, the customer's code, the date
                        // limit, personal pickup and the warehouse. If none matches, `orderNo`
                        // stays as the raw barcode.
                        var expressOrder = db.TransnationalExpressOrders.FirstOrDefault(p => p.RandomCode == randomCode && p.CustomerCode == customer.CustomerCode && p.CreatedOn >= limitDate && p.PickUpTypeId == (byte)TransnationalOrderPickUpType.PersonalPickUp && p.WarehouseId == wareId);
                        if (expressOrder != null) {
                            orderNo = expressOrder.OrderNo;
                        }
                    }
                    else
                    {
                        // The box must belong to the given warehouse. Otherwise the call fails
                        // with an error.
                        var box = db.StockOutBoxes.FirstOrDefault(p => p.BoxSerialNo == selfBarCode && p.WarehouseId == wareId);
                        if (box == null)
                        {
                            throw new Exception("未找到箱子信息");
                        }
                        // Only non-backtracking personal-pickup orders holding this box are
                        // considered. If none exists, the raw box serial is passed on as
                        // `orderNo`.
                        var boxOrderNo = (from t1 in db.TransnationalExpressOrderItems
                                    join t2 in db.TransnationalExpressOrders on t1.TransnationalId equals t2.TransnationalId
                                    where t1.BoxId == box.BoxId && t2.StatuId != (byte)ExpressOrderStatusEnum.BacktrackingOrder && t2.PickUpTypeId == (byte)TransnationalOrderPickUpType.PersonalPickUp
                                    select t2.OrderNo).FirstOrDefault();
                        if (boxOrderNo != null) {
                            orderNo = boxOrderNo;
                        }
                    }
                }

                // Catches an empty barcode that reached this point unchanged, before the stored
                // procedure is called.
                if (string.IsNullOrEmpty(orderNo))
                {
                    throw new Exception("条形码不能为空");
                }

                SqlParameter[] paras = new SqlParameter[]{
                    new SqlParameter("@OrderNo", orderNo)
                };
                // Same stored procedure as the detail lookup. This method copies fewer header
                // fields: no remind data, coordinates or arrival time.
                DataSet ds = DB.GetDataSet(DB.DataBase.AdminWeb, "GetTransnationalOrderDetailByNew", paras);
                //客户地址/手机 等
                DataTable dt = ds.Tables[0];
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    response.CustomerCode = !string.IsNullOrEmpty(dr["CustomerCode"].ToString()) ? dr["CustomerCode"].ToString() : "";
                    response.OrderNo = !string.IsNullOrEmpty(dr["OrderNo"].ToString()) ? dr["OrderNo"].ToString() : "";
                    response.PickUpPerson = !string.IsNullOrEmpty(dr["拣货员"].ToString()) ? dr["拣货员"].ToString() : "";
                    response.LoadCarPerson = !string.IsNullOrEmpty(dr["派件员"].ToString()) ? dr["派件员"].ToString() : "";
                    response.Status = !string.IsNullOrEmpty(dr["Status"].ToString()) ? dr["Status"].ToString() : "";
                    response.Address = !string.IsNullOrEmpty(dr["Address"].ToString()) ? dr["Address"].ToString() : "";
                    response.Mobile = !string.IsNullOrEmpty(dr["Mobile"].ToString()) ? dr["Mobile"].ToString() : "";
                    response.ReceiverName = !string.IsNullOrEmpty(dr["ReceiverName"].ToString()) ? dr["ReceiverName"].ToString() : "";
                    response.StatuId = (byte)dr["StatuId"];
                    response.PickUpType = dr["PickUpType"].ToString();
                    response.PickUpTypeId = (byte)dr["PickUpTypeId"];

                    //goods[BoxId=?,BoxVolume=?,BoxWeight=?]
                    DataTable dt1 = ds.Tables[1];
                    foreach (DataRow dr1 in dt1.Rows)
                    {
                        TransportBox tbox = new TransportBox();
                        tbox.Serail = !string.IsNullOrEmpty(dr1["BoxSerialNo"].ToString()) ? dr1["BoxSerialNo"].ToString() : "";
                        tbox.Weight = !string.IsNullOrEmpty(dr1["BoxWeight"].ToString()) ? decimal.Parse(dr1["BoxWeight"].ToString()) : 0m;
                        tbox.AbroadVolume = !string.IsNullOrEmpty(dr1["BoxVolume"].ToString()) ? decimal.Parse(dr1["BoxVolume"].ToString()) : 0m;
                        tbox.PickByName = !string.IsNullOrEmpty(dr1["PickByName"].ToString()) ? dr1["PickByName"].ToString() : "";
                        tbox.PickOn = string.IsNullOrEmpty(dr1["PickOn"].ToString()) ? (DateTime?)null : DateTime.Parse(dr1["PickOn"].ToString());
                        tbox.IsDelivery = !string.IsNullOrEmpty(dr1["PickOn"].ToString());
                        boxes.Add(tbox);
                    }

                    response.Boxes = boxes;

                    //文件归档
                    DataTable dt3 = ds.Tables[3];
                    var ArchiveImgUrls = new List<string>();
                    foreach (DataRow dr3 in dt3.Rows)
                    {
                        string url = !string.IsNullOrEmpty(dr3["ImageUrl"].ToString()) ? dr3["ImageUrl"].ToString() : "";
                        ArchiveImgUrls.Add(url);
                    }
                    response.ArchiveImgUrls = ArchiveImgUrls;

                }
                else
                {
                    // The error carries `orderNo`, which may still be the raw barcode if no order
                    // was matched.
                    throw new MellatecException(300, LangModule.Common, (int)CommonLangCode.OrderNotExist, language, new object[] { orderNo });
                }

            }
            catch (Exception ex)
            {
                return Mellatec.Portal.ApiClient.Helpers.ApiUtils.FollowException<GetTransnationalOrderDetailResponse>(ex);
            }

            return response;
        }

        /// <summary>
        /// Marks an order as arrived exactly once, records who did it, and then notifies the
        /// order's customer. On success the returned response has no order fields filled in.
        /// </summary>
        public GetTransnationalOrderDetailResponse SendArriveAreaNotice(string orderNo, string language, long user_id, string user_name)
        {
            var response = new GetTransnationalOrderDetailResponse();
            try
            {
                using (ErpEntities db = new ErpEntities())
                {
                    // The notify service is resolved before any checks run, so a failure to
                    // resolve it also ends in an error response.
                    var notifyService = Mellatec.Kernel.GetService<Mellatec.Server.Services.Contracts.INotifyService>();
                    var order = db.TransnationalExpressOrders.FirstOrDefault(p => p.OrderNo == orderNo);
                    if (order == null)
                    {
                        throw new Exception("未找到配送信息");
                    }

                    // A set `DeliveryArriveTime` serves as the "already notified" flag. A second
                    // call for the same order is rejected before anything is written.
                    if (order.DeliveryArriveTime.HasValue) //已通知
                    {
                        throw new Exception("已通知，不要重复提交通知");
                    }
                    // 获取客户信息
                    var customer = db.Customers.FirstOrDefault(p => p.CustomerCode == order.CustomerCode);
                    // The customer is looked up before any change is made, so a missing customer
                    // leaves the order untouched.
                    if (customer == null)
                    {
                        throw new Exception("未找到客户信息");
                    }

                    // 记录 更新订单的操作时间
                    order.DeliveryArriveTime = DateTime.Now;
                   
                    // 记录操作商品动作
                    var operationRecord = new TransnationalOrderOperationRecord();
                    // Each arrival produces one operation record with a new GUID, typed
                    // `OperationType.Arrive`, linked by `TransnationalId` and stamped with the
                    // calling user.
                    operationRecord.UniqueId = Guid.NewGuid();
                    operationRecord.TransnationalId = order.TransnationalId;
                    operationRecord.TypeId = (byte)OperationType.Arrive;
                    operationRecord.OperationTime = DateTime.Now;
                    operationRecord.OperationById = user_id;
                    operationRecord.OperationByName = user_name;
                    db.TransnationalOrderOperationRecords.AddObject(operationRecord);
                    // One `SaveChanges` call writes both the arrival time and the operation
                    // record. The notification is attempted only after they are stored.
                    if (db.SaveChanges() > 0)
                    {
                        try
                        {
                            var custids = new List<long>();
                            custids.Add(customer.CustomerId);
                            // The notification goes to a single recipient list holding only this
                            // customer, keyed by the order's `UniqueId`, with the order number as
                            // its argument.
                            notifyService.CreateNotificationTask(custids, order.UniqueId, SendNoticeType.OrderArrive, new object[] { order.OrderNo });
                        }
                        catch (Exception)
                        {
                            // Notification failures are swallowed and logged with an empty
                            // message. The arrival stays saved and the method still returns
                            // success.
                            Mellatec.Trace.ServerSide.Instance.Info("");
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Errors raised before or during the save are returned as an error response, and
                // in those cases no notification is sent.
                return Mellatec.Portal.ApiClient.Helpers.ApiUtils.FollowException<GetTransnationalOrderDetailResponse>(ex);
            }

            // On success this is the empty response created at the top of the method.
            return response;
        }

    }
}
