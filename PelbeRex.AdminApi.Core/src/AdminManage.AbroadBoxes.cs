using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Mellatec;
using Mellatec.Api.Domain;
using Mellatec.Api.Domain.LocalExpress;
using Mellatec.Api.Enums;
using Mellatec.Api.Response.Admin;
using Mellatec.Data.SqlClient;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Server.Services.Contracts;
using System.Net;
using System.Data;
using System.Data.SqlClient;
using Warehouse = Mellatec.Data.SqlClient.Warehouse;

namespace PelbeRex.AdminApi.Core
{
    public partial class AdminManage
    {
        /// <summary>
        /// Builds the detail view of one overseas receive record from the two result tables of
        /// dbo.GetAbroadReceiveDetails. Table 0 supplies the header and table 1 the collect boxes.
        /// Nothing here catches exceptions, so a failed query or a bad cast reaches the caller
        /// instead of becoming an error response.
        /// </summary>
        public AdminAbroadReceiveDetailResponse GetAbroadReceiveRecordDetail(string record_id, string language)
        {
            AdminAbroadReceiveDetailResponse res = new AdminAbroadReceiveDetailResponse();
            List<StockOutCollectBox> collectBoxList = new List<StockOutCollectBox>();
            SqlParameter[] parameterArray = new SqlParameter[]
            {
              new SqlParameter("@RecordId", (object) record_id),
              new SqlParameter("@Language", (object) language)
            };
            DataSet dataSet = Mellatec.Data.SqlClient.DB.GetDataSet(Mellatec.Data.SqlClient.DB.DataBase.psp, "dbo.GetAbroadReceiveDetails", parameterArray);
            // Only the first row of table 0 is read. If the procedure returns no header row,
            // AbroadCompanyId, RecordId, ReceivedOn and the totals keep the response's defaults,
            // while the box list is still filled from table 1.
            DataTable table1 = dataSet.Tables[0];
            if (table1.Rows.Count > 0)
            {
                DataRow row = table1.Rows[0];
                // The direct casts unbox the column values, so AbroadCompanyId must come back as a
                // tinyint and the totals as decimal. A DBNull or a column of another type throws
                // InvalidCastException here.
                res.AbroadCompanyId = (byte)row["AbroadCompanyId"];
                res.RecordId = row["RecordId"].ToString();
                // ReceivedOn is sent as a date-only string such as "2020-03-15", so the time of
                // day is dropped.
                res.ReceivedOn = ((DateTime)row["ReceivedOn"]).ToString("yyyy-MM-dd");
                res.TotalWeight = new decimal?((decimal)row["TotalWeight"]);
                res.TotalVolume = new decimal?((decimal)row["TotalVolume"]);
            }
            // This null decimal is what a box gets when its weight or volume cell is empty.
            decimal? nullable1 = new decimal?();
            DataTable table2 = dataSet.Tables[1];
            if (table2 != null)
            {
                foreach (DataRow row in table2.Rows)
                {
                    StockOutCollectBox stockOutCollectBox = new StockOutCollectBox();
                    decimal? nullable2;
                    // A DBNull cell gives an empty string from ToString, so an empty check turns
                    // missing weights into null instead of zero. For example, a row with
                    // TotalWeight 12.5 and TotalVolume DBNull gives TotalWeight 12.5 and
                    // TotalVolume null.
                    if (!string.IsNullOrEmpty(row["TotalWeight"].ToString()))
                        nullable2 = new decimal?(Convert.ToDecimal(row["TotalWeight"]));
                    else
                        nullable2 = nullable1;
                    stockOutCollectBox.TotalWeight = nullable2;
                    decimal? nullable3;
                    if (!string.IsNullOrEmpty(row["TotalVolume"].ToString()))
                        nullable3 = new decimal?(Convert.ToDecimal(row["TotalVolume"]));
                    else
                        nullable3 = nullable1;
                    stockOutCollectBox.TotalVolume = nullable3;
                    stockOutCollectBox.CollectSerialNo = row["CollectSerialNo"].ToString();
                    stockOutCollectBox.CTWOrderNo = row["CTWOrderNo"].ToString();
                    // CreatedOn goes through string parsing, not a cast, so it accepts any cell
                    // whose text DateTime.Parse understands under the current culture. An empty
                    // cell throws FormatException.
                    stockOutCollectBox.CreatedOn = DateTime.Parse(row["CreatedOn"].ToString());
                    collectBoxList.Add(stockOutCollectBox);
                }
            }
            res.CollectBoxList = collectBoxList;
            // The count is taken from the built list, so it always equals the number of rows read
            // from table 1.
            res.CollectBoxCount = collectBoxList.Count;
            return res;
        }

        public void UpdateOrderItemStatus(
          List<long> BoxIds,
          byte statuId,
          int format_id,
          string operation_name,
          DateTime operation_on)
        {
        }

        private void UpdateOrderStatus(List<Guid> order_ids)
        {
        }

        /// <summary>
        /// Returns one page of stock-out check records. The stored procedure does the filtering and
        /// paging, so this method only maps rows.
        /// </summary>
        public StockOutCheckInfoListResponse GetChinaStockOutCheckList(
          int pageSize,
          int pageIndex,
          string dateFrom,
          string dateTo,
          int wareHouseId,
          byte freightTypeId,
          string ctwOrderNo)
        {
            StockOutCheckInfoListResponse checkInfoListResponse = new StockOutCheckInfoListResponse();
            List<StockOutCheckInfoList> checkInfoList = new List<StockOutCheckInfoList>();
            try
            {
                // Every filter is passed through as given. The warehouse, freight type, order
                // number and date range are applied by dbo.GetChinaStockOutCheckList, not in this
                // code.
                SqlParameter[] parameterArray = new SqlParameter[7]
                {
          new SqlParameter("@PageSize", (object) pageSize),
          new SqlParameter("@PageIndex", (object) pageIndex),
          new SqlParameter("@WarehouseId", (object) wareHouseId),
          new SqlParameter("@FreightTypeId", (object) freightTypeId),
          new SqlParameter("@OrderNo", (object) ctwOrderNo),
          new SqlParameter("@DateFrom", (object) dateFrom),
          new SqlParameter("@DateTo", (object) dateTo)
                };
                DataSet dataSet = Mellatec.Data.SqlClient.DB.GetDataSet(Mellatec.Data.SqlClient.DB.DataBase.psp, "dbo.GetChinaStockOutCheckList", parameterArray);
                // Each cast below needs the exact column type. UniqueId must be a
                // uniqueidentifier, TotalPcs an int and FreightTypeId a tinyint, otherwise the
                // catch turns the InvalidCastException into an error response.
                foreach (DataRowView defaultView in dataSet.Tables[1].DefaultView)
                {
                    StockOutCheckInfoList checkInfo = new StockOutCheckInfoList();
                    checkInfo.UniqueId = (Guid)defaultView["UniqueId"];
                    checkInfo.OrderNo = defaultView["OrderNo"].ToString();
                    checkInfo.TotalPcs = (int)defaultView["TotalPcs"];
                    checkInfo.CreatedOn = (DateTime)defaultView["CreatedOn"];
                    checkInfo.FreightTypeName = defaultView["FreightTypeName"].ToString();
                    checkInfo.FreightTypeId = (byte)defaultView["FreightTypeId"];
                    checkInfoList.Add(checkInfo);
                }
                checkInfoListResponse.StockOutCheckInfoList = checkInfoList;
                // TotalCount comes from table 0 and rows from table 1. An exception returns an
                // error response.
                checkInfoListResponse.TotalCount = int.Parse(dataSet.Tables[0].Rows[0]["TotalCount"].ToString());
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<StockOutCheckInfoListResponse>(ex);
            }
            return checkInfoListResponse;
        }

        /// <summary>
        /// Looks up a serial number first as a stock-in order and then as an outbound box, and
        /// returns the stock-out serial, its creation time and the target warehouse name. TipCode
        /// is 1 on a match and 3 on any error.
        /// </summary>
        public GetStockOutOrderResponse GetStockOutOrderByGoodFindOrder(
          string serialNo,
          long userId,
          string userName)
        {
            GetStockOutOrderResponse outOrderResponse = new GetStockOutOrderResponse();
            try
            {
                // An empty or null serial is rejected at once. The catch block maps it to an error
                // response with TipCode 3.
                if (string.IsNullOrEmpty(serialNo))
                    throw new Exception("流水号不能为空");
                using (ErpEntities erpEntities = new ErpEntities())
                {
                    // Stock-in orders are checked before boxes, so a serial that matches both is
                    // always handled as a stock-in order.
                    StockInOrder stockInOrder = erpEntities.StockInOrders.FirstOrDefault(p => p.StockInSerialNo == serialNo);
                    if (stockInOrder != null)
                    {
                        // A stock-in order qualifies only if it is not yet in a box and already
                        // has a stock-out order. Each failing case throws with the serial prefixed
                        // to the message.
                        if (stockInOrder.BoxId.HasValue)
                            throw new Exception(serialNo + "该入库单已经装箱");
                        if (!stockInOrder.StockOutOrderId.HasValue)
                            throw new Exception(serialNo + "该入库单未出库");
                        StockOutOrder stockOutOrder = erpEntities.StockOutOrders.FirstOrDefault(p =>
                                                           p.StockOutOrderId == stockInOrder.StockOutOrderId);

                        if (stockOutOrder == null)
                            throw new Exception(serialNo + "未找到出库单信息");
                        // A missing warehouse is not an error. WarehouseName is simply left unset
                        // while the other fields and TipCode 1 are still filled.
                        Warehouse warehouse = erpEntities.Warehouses.FirstOrDefault(p => p.WarehouseId == stockOutOrder.TargetWarehouseId);
                        outOrderResponse.StockOutSerialNo = stockOutOrder.StockOutSerialNo;
                        // Times are formatted to the second with a 24-hour clock, for example
                        // "2021-07-04 16:05:09".
                        outOrderResponse.CreatedOn = stockOutOrder.CreatedOn.ToString("yyyy-MM-dd HH:mm:ss");
                        if (warehouse != null)
                            outOrderResponse.WarehouseName = warehouse.WareHouseName;
                        outOrderResponse.TipCode = 1;
                    }
                    else
                    {
                        // Only boxes that have a target warehouse count as matches. A box with a
                        // null TargetWarehouseId falls through to the not-found exception.
                        StockOutBox tempBox = erpEntities.StockOutBoxes.FirstOrDefault(p => p.BoxSerialNo == serialNo && p.TargetWarehouseId != null);
                        if (tempBox != null)
                        {
                            // Only boxes with customer code "KHPDD" are resolved further. For any
                            // other customer, or a KHPDD box with no stock-in order linked by
                            // BoxId, the method returns without an error and without setting
                            // TipCode or any other field.
                            if (tempBox.CustomerCode == "KHPDD")
                            {
                                StockInOrder boxStockIn = erpEntities.StockInOrders.FirstOrDefault(p => p.BoxId == tempBox.BoxId);
                                if (boxStockIn != null)
                                {
                                    // The linked stock-in order must already carry a stock-out
                                    // order id. Otherwise the box is refused with an exception.
                                    if (!boxStockIn.StockOutOrderId.HasValue)
                                        throw new Exception("PDD 的货未出出库指令，不予装车");
                                    Warehouse boxWarehouse = erpEntities.Warehouses.FirstOrDefault(p => p.WarehouseId == tempBox.TargetWarehouseId);
                                    // In the box path the box's own serial and creation time are
                                    // returned in place of a stock-out order's.
                                    outOrderResponse.StockOutSerialNo = tempBox.BoxSerialNo;
                                    outOrderResponse.CreatedOn = tempBox.CreatedOn.ToString("yyyy-MM-dd HH:mm:ss");
                                    if (boxWarehouse != null)
                                        outOrderResponse.WarehouseName = boxWarehouse.WareHouseName;
                                    outOrderResponse.TipCode = 1;
                                }
                            }
                        }
                        else
                        {
                            throw new Exception(serialNo + "未找到入库单");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The error response replaces the partly filled one, so no fields set before the
                // failure survive. TipCode 3 marks the failure.
                outOrderResponse = ApiUtils.FollowException<GetStockOutOrderResponse>(ex);
                outOrderResponse.TipCode = 3;
            }
            return outOrderResponse;
        }

        /// <summary>
        /// Returns one page of overseas transport boxes mapped from
        /// dbo.GetAboradTransportBoxesList. Table 0 holds the total count and table 1 the rows, and
        /// many columns have Chinese names that must match the procedure's output exactly.
        /// </summary>
        public BoxListResponse GetBoxList(
          int pageSize,
          int pageIndex,
          DateTime? dateFrom,
          DateTime? dateTo,
          int wareHouseId,
          int storageId,
          byte inStockStatu,
          string boxSerialNo)
        {
            BoxListResponse boxListResponse = new BoxListResponse();
            List<Mellatec.Api.Domain.TransportBox> transportBoxList = new List<Mellatec.Api.Domain.TransportBox>();
            try
            {
                // The nullable date filters are passed through as they are. The procedure applies
                // the warehouse, storage, in-stock status, serial and date filters.
                SqlParameter[] parameterArray = new SqlParameter[8]
                {
          new SqlParameter("@PageSize", (object) pageSize),
          new SqlParameter("@PageIndex", (object) pageIndex),
          new SqlParameter("@WarehouseId", (object) wareHouseId),
          new SqlParameter("@InStockStatuId", (object) inStockStatu),
          new SqlParameter("@BoxSerialNo", (object) boxSerialNo),
          new SqlParameter("@DateFrom", (object) dateFrom),
          new SqlParameter("@DateTo", (object) dateTo),
          new SqlParameter("@StorageId", (object) storageId)
                };
                DataSet dataSet = Mellatec.Data.SqlClient.DB.GetDataSet(Mellatec.Data.SqlClient.DB.DataBase.psp, "dbo.GetAboradTransportBoxesList", parameterArray);
                // These two nulls are shared by every optional date and money column below. An
                // empty cell maps to null, not to a default date or zero.
                DateTime? nullable1 = new DateTime?();
                decimal? nullable2 = new decimal?();
                foreach (DataRowView defaultView in dataSet.Tables[1].DefaultView)
                {
                    // Rows with one column or fewer are skipped, so a row carrying only a message
                    // or a single value never reaches the mapping that expects the full column
                    // set.
                    if (defaultView.Row.ItemArray.Count<object>() <= 1)
                    {
                        continue;
                    }

                    Mellatec.Api.Domain.TransportBox transportBox1 = new Mellatec.Api.Domain.TransportBox();
                    transportBox1.Serail = defaultView["箱子流水号"].ToString();
                    transportBox1.CTWOrderNo = defaultView["CTW订单号"].ToString();
                    // Weight and size behave differently from the other optional numbers. An empty
                    // cell becomes 0, not null, while a present cell must be a decimal for the
                    // cast to succeed.
                    transportBox1.Weight = !string.IsNullOrEmpty(defaultView["海外重量"].ToString()) ? (Decimal)defaultView["海外重量"] : Decimal.Zero;
                    transportBox1.Size = !string.IsNullOrEmpty(defaultView["海外体积"].ToString()) ? (Decimal)defaultView["海外体积"] : Decimal.Zero;
                    // The date in this column is required. A DBNull here throws, and the whole
                    // page comes back as an error response.
                    transportBox1.CreatedOn = (DateTime)defaultView["发往海外日期"];
                    DateTime? nullable3;
                    if (!string.IsNullOrEmpty(defaultView["出库日期"].ToString()))
                        nullable3 = new DateTime?((DateTime)defaultView["出库日期"]);
                    else
                        nullable3 = nullable1;
                    transportBox1.StockOutOn = nullable3;
                    DateTime? nullable4;
                    if (!string.IsNullOrEmpty(defaultView["ReceivedOn"].ToString()))
                        nullable4 = new DateTime?((DateTime)defaultView["ReceivedOn"]);
                    else
                        nullable4 = nullable1;
                    transportBox1.ReceivedOn = nullable4;
                    transportBox1.InStockStatus = defaultView["状态"].ToString();
                    // InStockStatusId is cast straight to byte, so the procedure must return it as
                    // a non-null tinyint.
                    transportBox1.InStockStatuId = (byte)defaultView["InStockStatusId"];
                    decimal? nullable5;
                    if (!string.IsNullOrEmpty(defaultView["中泰运费"].ToString()))
                        nullable5 = new decimal?((decimal)defaultView["中泰运费"]);
                    else
                        nullable5 = nullable2;
                    transportBox1.CN2THFreightAmount = nullable5;
                    decimal? nullable6;
                    if (!string.IsNullOrEmpty(defaultView["泰泰运费"].ToString()))
                        nullable6 = new decimal?((decimal)defaultView["泰泰运费"]);
                    else
                        nullable6 = nullable2;
                    transportBox1.TH2THFreightAmount = nullable6;
                    transportBox1.CustomerCode = defaultView["客户代号"].ToString();
                    // An empty cell reads as false, and otherwise the stored bit is used. This
                    // keeps a missing flag from throwing on the bool cast.
                    transportBox1.IsFreightDelayCharge = !string.IsNullOrEmpty(defaultView["IsNeedPayFreight"].ToString()) && (bool)defaultView["IsNeedPayFreight"];
                    transportBox1.OrderNo = defaultView["会员订单"].ToString();
                    DateTime? nullable7;
                    if (!string.IsNullOrEmpty(defaultView["运费支付时间"].ToString()))
                        nullable7 = new DateTime?((DateTime)defaultView["运费支付时间"]);
                    else
                        nullable7 = nullable1;
                    transportBox1.PayFreightOn = nullable7;
                    transportBox1.BoxId = (long)defaultView["BoxId"];
                    transportBox1.CabinetNo = defaultView["柜号"].ToString();
                    DateTime? nullable8;
                    if (!string.IsNullOrEmpty(defaultView["SynNotifiedOn"].ToString()))
                        nullable8 = new DateTime?((DateTime)defaultView["SynNotifiedOn"]);
                    else
                        nullable8 = nullable1;
                    transportBox1.SynNotifiedOn = nullable8;
                    DateTime? nullable9;
                    if (!string.IsNullOrEmpty(defaultView["VerificationOn"].ToString()))
                        nullable9 = new DateTime?((DateTime)defaultView["VerificationOn"]);
                    else
                        nullable9 = nullable1;
                    transportBox1.VerificationOn = nullable9;
                    transportBox1.VerificationCode = defaultView["VerificationCode"].ToString();
                    transportBox1.VerificationByName = defaultView["VerificationByName"].ToString();
                    // UniqueId is parsed from text, so an empty or malformed value throws
                    // FormatException and fails the whole call.
                    transportBox1.UniqueId = Guid.Parse(defaultView["UniqueId"].ToString());
                    decimal? nullable10;
                    if (!string.IsNullOrEmpty(defaultView["ShouldIncomeCN2THFreightAmount"].ToString()))
                        nullable10 = new decimal?((decimal)defaultView["ShouldIncomeCN2THFreightAmount"]);
                    else
                        nullable10 = nullable2;
                    transportBox1.ShouldIncomeCN2THFreightAmount = nullable10;
                    decimal? nullable11;
                    if (!string.IsNullOrEmpty(defaultView["ShouldIncomeTH2THFreightAmount"].ToString()))
                        nullable11 = new decimal?((decimal)defaultView["ShouldIncomeTH2THFreightAmount"]);
                    else
                        nullable11 = nullable2;
                    transportBox1.ShouldIncomeTH2THFreightAmount = nullable11;
                    transportBox1.CompanyName = defaultView["CompanyName"].ToString();
                    // The freight calculation type id is also a required tinyint, and a DBNull
                    // here fails the request.
                    transportBox1.CalculateTypeId = (byte)defaultView["CalculateFreightTypeId"];
                    transportBox1.CalculateBoxType = defaultView["CalculateType"].ToString();
                    transportBox1.StorageCode = defaultView["StorageCode"].ToString();
                    transportBox1.TransferWarehouseName = defaultView["TransferName"].ToString();
                    // IsInvoices uses the same empty-means-false rule as IsFreightDelayCharge.
                    transportBox1.IsInvoices = !string.IsNullOrEmpty(defaultView["Isvoice"].ToString()) && (bool)defaultView["Isvoice"];
                    transportBoxList.Add(transportBox1);
                }

                boxListResponse.TransportBoxList = transportBoxList;
                // Table 0 holds the total row count and table 1 the page rows. Any failure is
                // returned as an error response.
                boxListResponse.Count = int.Parse(dataSet.Tables[0].Rows[0]["TotalCount"].ToString());
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<BoxListResponse>(ex);
            }
            return boxListResponse;
        }

        /// <summary>
        /// Saves the pickup verification code for an overseas box, then sends it by email and
        /// in-site notice. An unknown uniqueId does nothing and returns an empty success response.
        /// </summary>
        public SendVerifyCodeResponse SendVerifyCode(Guid uniqueId, string language)
        {
            SendVerifyCodeResponse verifyCodeResponse = new SendVerifyCodeResponse();
            try
            {
                // The allowed website ids are kept as strings, and the check below compares them
                // with FrontWebsiteId.ToString(). For example, a customer on website 8 passes and
                // one on website 3 does not.
                List<string> emailWebsiteIds = "2,6,8,9,12".Split(',').ToList();
                using (ErpEntities context = new ErpEntities())
                {
                    // With no matching box, the whole guarded block is skipped and the empty
                    // response goes back as a success.
                    StockOutBox stockOutBox = context.StockOutBoxes.FirstOrDefault(p => p.UniqueId == uniqueId);
                    if (stockOutBox != null)
                    {
                        // The checks run in a fixed order and each throws its own message code
                        // with the box serial. Unpaid required freight is checked first, then
                        // status 15 or 5, then an earlier verification.
                        if (stockOutBox.IsNeedPayFreight)
                        {
                            if (!stockOutBox.PayFreightOn.HasValue)
                                throw new MellatecException(300, 255, 131, language, new object[1]
                                {
                  stockOutBox.BoxSerialNo
                                });
                        }
                        byte inStockStatusId = stockOutBox.InStockStatusId;
                        if (inStockStatusId == (byte)15 || inStockStatusId == (byte)5)
                            throw new MellatecException(300, 255, 132, language, new object[1]
                            {
                stockOutBox.BoxSerialNo
                            });
                        if (stockOutBox.VerificationOn.HasValue)
                            throw new MellatecException(300, 255, 133, language, new object[1]
                            {
                stockOutBox.BoxSerialNo
                            });
                        // An existing code is reused, so sending again tells the customer the same
                        // code. A new one is drawn only when none is stored.
                        string verificationCode = stockOutBox.VerificationCode;
                        if (string.IsNullOrEmpty(stockOutBox.VerificationCode))
                        {
                            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
                            {
                                byte[] randomBytes = new byte[4];
                                random.GetBytes(randomBytes);
                                // The random 32-bit value is reduced modulo 8999 and then offset
                                // by 1000, which gives a four-digit code from 1000 to 9998. For
                                // example, a raw value of 20000 gives 20000 % 8999 = 2002 and a
                                // code of 3002.
                                verificationCode = (1000 + (int)(BitConverter.ToUInt32(randomBytes, 0) % 8999U)).ToString();
                            }
                        }
                        stockOutBox.VerificationCode = verificationCode;
                        // SynNotifiedOn is reset on every call, so the save below normally changes
                        // at least one row even when the code was reused.
                        stockOutBox.SynNotifiedOn = new DateTime?(DateTime.Now);
                        // Only status 9 moves forward, to 10. Every other allowed status is left
                        // as it is.
                        if (stockOutBox.InStockStatusId == (byte)9)
                            stockOutBox.InStockStatusId = (byte)10;
                        IEmailSendService service = Kernel.GetService<IEmailSendService>();
                        Mellatec.Data.SqlClient.Customer customer = context.Customers.FirstOrDefault(p => p.CustomerCode == stockOutBox.CustomerCode);
                        // A missing customer throws before SaveChanges, so the new code and status
                        // are not stored in that case.
                        if (customer == null)
                            throw new MellatecException(300, 255, 134, language, Array.Empty<object>());
                        string orderNo = string.Empty;
                        // The order number shown to the customer depends on the freight type.
                        // Logistics boxes must have their own OrderNo, and the four package-based
                        // types use the ExpressNo of a non-deleted package with the same serial
                        // and customer. Any other type, or no matching package, leaves it empty.
                        switch (stockOutBox.CalculateFreightTypeId)
                        {
                            case (int)EnumBoxFreightType.Logistics:
                                if (string.IsNullOrEmpty(stockOutBox.OrderNo))
                                    throw new MellatecException(300, 255, 135, language, Array.Empty<object>());
                                orderNo = stockOutBox.OrderNo;
                                break;
                            case (int)EnumBoxFreightType.CIF:
                            case (int)EnumBoxFreightType.CombineCIF:
                            case (int)EnumBoxFreightType.CombineAmount:
                            case (int)EnumBoxFreightType.CustomsDeclaration:
                                TransportPackage transportPackage = context.TransportPackages.FirstOrDefault(p => p.BoxSerialNo == stockOutBox.BoxSerialNo && p.CustomerCode == stockOutBox.CustomerCode && p.DeletionStateCode == (byte)0);
                                if (transportPackage != null)
                                {
                                    orderNo = transportPackage.ExpressNo;
                                    break;
                                }
                                break;
                        }
                        // The code and status are saved before the mail and in-site notice go out,
                        // so the customer is only told a code that is stored.
                        if (context.SaveChanges() <= 0)
                            throw new MellatecException(300, 255, 136, language, Array.Empty<object>());
                        // A mail failure is logged and swallowed, so the in-site notice still goes
                        // ahead.
                        try
                        {
                            // Email goes only to customers whose FrontWebsiteId is in emailWebsiteIds and
                            // who have an email address. The in-site notice below is sent to every
                            // customer regardless.
                            if (emailWebsiteIds.Count > 0 && emailWebsiteIds.Contains(customer.FrontWebsiteId.ToString()) && !string.IsNullOrEmpty(customer.Email))
                            {
                                // The template is picked by the customer's website and language.
                                // Its placeholders are then filled by plain text replacement, so a
                                // placeholder with a different case or spelling is left in the
                                // mail untouched.
                                Mellatec.Api.Domain.Mail template = service.GetTemplate(customer.FrontWebsiteId, MailClass.OverseasBoxPickVerificationCode, customer.Language);
                                template.HtmlMsg = template.HtmlMsg.Replace("{CustomerName}", customer.CustomerName);
                                template.HtmlMsg = template.HtmlMsg.Replace("{OrderNo}", orderNo);
                                template.HtmlMsg = template.HtmlMsg.Replace("{BoxserialNo}", stockOutBox.BoxSerialNo);
                                // The code is read back from the entity, which already holds the
                                // saved value whether it was reused or new.
                                template.HtmlMsg = template.HtmlMsg.Replace("{VerificationCode}", stockOutBox.VerificationCode);
                                template.Website = new Mellatec.Api.Domain.FrontWebsite()
                                {
                                    WebsiteId = customer.FrontWebsiteId
                                };
                                template.To = new List<Mellatec.Api.Domain.MailAddress>();
                                // The mail goes only to the customer's own address, labelled with
                                // the customer code.
                                template.To.Add(new Mellatec.Api.Domain.MailAddress(customer.Email, customer.CustomerCode));
                                service.SendMail(template);
                            }
                        }
                        catch (Exception ex)
                        {
                            Mellatec.Trace.ServerSide.Instance.Fatal("海外箱子发送提货码，邮件通知失败", ex);
                        }
                        try
                        {
                            // The in-site notice is sent in its own try block. If it fails, the
                            // failure is logged and the call still reports success, because the
                            // code has already been saved.
                            Kernel.GetService<INotifyService>().CreateNotification(customer.CustomerId, SendNoticeType.OverseasBoxVerificationCode, customer.CustomerName, orderNo, stockOutBox.BoxSerialNo, stockOutBox.VerificationCode);
                        }
                        catch (Exception ex)
                        {
                            Mellatec.Trace.ServerSide.Instance.Fatal("海外箱子发送提货码，站内信通知失败", ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<SendVerifyCodeResponse>(ex);
            }
            return verifyCodeResponse;
        }

        /// <summary>
        /// Returns operation records for a warehouse, filtered by date range, type and box type in
        /// the stored procedure, then paged in memory.
        /// </summary>
        public OperationListResponse GetOperationList(
          int wareHouseId,
          DateTime? dateFrom,
          DateTime? dateTo,
          byte typeId,
          byte boxTypeId,
          int pageSize,
          int pageIndex)
        {
            OperationListResponse operationListResponse = new OperationListResponse();
            try
            {
                using (ErpEntities context = new ErpEntities())
                {
                    SqlParameter[] parameterArray = new SqlParameter[5]
                    {
            new SqlParameter("@WarehouseId", (object) wareHouseId),
            new SqlParameter("@DateFrom", (object) dateFrom),
            new SqlParameter("@DateTo", (object) dateTo),
            new SqlParameter("@TypeId", (object) typeId),
            new SqlParameter("@BoxTypeId", (object) boxTypeId)
                    };
                    DataTable table = Mellatec.Data.SqlClient.DB.GetData(Mellatec.Data.SqlClient.DB.DataBase.psp, "dbo.GetOperationRecordList_new", parameterArray);
                    List<OperationRecord> operationRecordList = new List<OperationRecord>();
                    foreach (DataRowView defaultView in table.DefaultView)
                    {
                        // As in GetBoxList, rows with one column or fewer are skipped before
                        // mapping.
                        if (defaultView.Row.ItemArray.Count<object>() <= 1)
                        {
                            continue;
                        }

                        OperationRecord operationRecord = new OperationRecord();
                        // The ID and OperationOn columns are parsed from text, so an empty or
                        // malformed value throws and the call returns an error response.
                        operationRecord.UniqueId = Guid.Parse(defaultView["ID"].ToString());
                        operationRecord.OperationOn = DateTime.Parse(defaultView["OperationOn"].ToString());
                        operationRecord.OperationByName = defaultView["OperationByName"].ToString();
                        operationRecord.OperationType = defaultView["typeName"].ToString();
                        DateTime? nullable;
                        if (!string.IsNullOrEmpty(defaultView["ExecutedOn"].ToString()))
                            nullable = new DateTime?(DateTime.Parse(defaultView["ExecutedOn"].ToString()));
                        else
                            nullable = new DateTime?();
                        operationRecord.ExecutedOn = nullable;
                        operationRecord.Remark = defaultView["Remark"].ToString();
                        operationRecordList.Add(operationRecord);
                    }
                    // Count is the number of all mapped rows before paging, so the caller gets the
                    // full total alongside one page.
                    operationListResponse.Count = operationRecordList.Count<OperationRecord>();
                    // pageIndex is 1-based. For pageIndex 3 and pageSize 20, rows 41 to 60 are
                    // returned, and a page past the end gives an empty list.
                    operationListResponse.OperationRecordList = operationRecordList.Skip<OperationRecord>((pageIndex - 1) * pageSize).Take<OperationRecord>(pageSize).ToList<OperationRecord>();
                }
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<OperationListResponse>(ex);
            }
            return operationListResponse;
        }

        /// <summary>
        /// Writes one logistics operation record for a warehouse and box type, stamped with the
        /// current server time, the acting user and this server's IPv4 address.
        /// </summary>
        public CreateOperationResponse CreateOperation(
          int warehouseId,
          byte operationTypeId,
          byte BoxTypeId,
          string remark,
          long userId,
          string userName)
        {
            CreateOperationResponse operationResponse = new CreateOperationResponse();
            try
            {
                using (ErpEntities context = new ErpEntities())
                {
                    IPHostEntry hostEntry = Dns.GetHostEntry(Dns.GetHostName());
                    // Takes the first IPv4 address of this server, not of the client. A host with
                    // no IPv4 address throws here, and the caller gets the error.
                    string ipv4Address = hostEntry.AddressList.FirstOrDefault<IPAddress>(o => o.AddressFamily.ToString() == "InterNetwork").ToString();
                    // Each record gets a new Guid, so calling this twice with the same arguments
                    // stores two separate records.
                    LogisticsOperationRecord operationRecord = new LogisticsOperationRecord()
                    {
                        ID = Guid.NewGuid(),
                        WarehouseId = warehouseId,
                        OperationOn = DateTime.Now,
                        OperationById = userId,
                        OperationByName = userName,
                        OperationTypeId = operationTypeId,
                        BoxTypeId = new byte?(BoxTypeId),
                        IP = ipv4Address,
                        Remark = remark
                    };
                    context.LogisticsOperationRecords.AddObject(operationRecord);
                    context.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<CreateOperationResponse>(ex);
            }
            return operationResponse;
        }

        /// <summary>
        /// Returns the in-stock statuses that are not marked deleted, with their Chinese names, for
        /// use in a status list.
        /// </summary>
        public GetStatusResponse GetStatus()
        {
            GetStatusResponse getStatusResponse = new GetStatusResponse();
            try
            {
                using (ErpEntities context = new ErpEntities())
                {
                    List<Mellatec.Api.Domain.Admin.Status> list = context.InStockStatus.Where(e => e.DeletionStateCode == 0).Select(e => new Mellatec.Api.Domain.Admin.Status()
                    {
                        StatusId = e.ID,
                        StatusName = e.CnName
                    }).ToList<Mellatec.Api.Domain.Admin.Status>();
                    // An extra entry with StatusId 100 is put at the top, ahead of the database
                    // statuses. Callers that filter by status must handle that id themselves.
                    list.Insert(0, new Mellatec.Api.Domain.Admin.Status()
                    {
                        StatusId = 100,
                        StatusName = "请选择"
                    });
                    getStatusResponse.StatusList = list;
                }
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<GetStatusResponse>(ex);
            }
            return getStatusResponse;
        }

        /// <summary>
        /// Throws when the right is missing. The overload below returns false instead.
        /// </summary>
        public bool HasRights(
          List<int> rights,
          int functionRight,
          string language)
        {
            // The check is a plain list lookup, so a null rights list throws
            // NullReferenceException instead of the rights exception.
            if (rights.Contains(functionRight))
                return true;
            throw new MellatecException(300, 152, 17, language, Array.Empty<object>());
        }

        public bool HasRights(List<int> rights, int functionRight)
        {
            // A null rights list also throws NullReferenceException here, not false.
            return rights.Contains(functionRight);
        }

        /// <summary>
        /// Marks a transnational express order as picked. This moves it from status 10 to 11 and
        /// records a type-11 operation with the acting user, all in one save.
        /// </summary>
        public PickGoodsResponse PickGoods(
          string orderNo,
          long userId,
          string userName,
          string language)
        {
            PickGoodsResponse pickGoodsResponse = new PickGoodsResponse();
            try
            {
                using (ErpEntities erpEntities = new ErpEntities())
                {
                    // The order number is trimmed before the lookup, so stray spaces from a
                    // scanner still match. A null orderNo throws here, and the catch turns it into
                    // an error response.
                    orderNo = orderNo.Trim();
                    TransnationalExpressOrder transnationalExpressOrder = erpEntities.TransnationalExpressOrders.FirstOrDefault(p => p.OrderNo == orderNo);
                    if (transnationalExpressOrder == null)
                        throw new MellatecException(300, 255, 118, language, new object[2]
                        {
              orderNo,
              6
                        });
                    // Only orders in status 10 can be picked. Any other status, including an order
                    // already at 11, throws, so picking the same order twice fails the second
                    // time.
                    if (transnationalExpressOrder.StatuId != (byte)10)
                        throw new MellatecException(300, 255, 121, language, new object[1]
                        {
              orderNo
                        });
                    transnationalExpressOrder.StatuId = (byte)11;
                    TransnationalOrderOperationRecord operationRecord = new TransnationalOrderOperationRecord();
                    operationRecord.UniqueId = Guid.NewGuid();
                    operationRecord.TransnationalId = transnationalExpressOrder.TransnationalId;
                    operationRecord.TypeId = (byte)11;
                    operationRecord.OperationTime = DateTime.Now;
                    operationRecord.OperationById = userId;
                    operationRecord.OperationByName = userName;
                    erpEntities.TransnationalOrderOperationRecords.AddObject(operationRecord);
                    // The status change and the operation record are saved in one SaveChanges
                    // call, so they are stored together. A result of zero rows is reported as
                    // failure.
                    if (erpEntities.SaveChanges() <= 0)
                        throw new MellatecException(300, 255, 122, language, Array.Empty<object>());
                }
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<PickGoodsResponse>(ex);
            }
            return pickGoodsResponse;
        }
    }
}
