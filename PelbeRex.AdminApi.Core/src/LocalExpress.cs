/*
 * Serves the admin API's local pickup-express screens. Paged lists, detail views and scan
 * operations are thin wrappers over stored procedures in TaltaNorAdminWorkDB: each builds
 * SqlParameters, reads DataSet tables by position, maps rows with ToList or ToEntity, and sends
 * any failure to ExceptionDeal. Operation wrappers also pass the procedure's OkStaus and
 * StatusErrorcode through ExceptionOperDeal, so a coded MellatecException reaches the caller.
 * OperLocalBusinessExpress updates an existing pickup and OperLocalExpressOrder creates a new one.
 * Both do the same fee, package-item, split-number and post-save messaging steps on one
 * ErpEntities context, and GetLocalExpressFreightAmount reuses their billing rules for a quote.
 */
using PelbeRex.Wms.Core;
using PelbeRex.Wms.Services;
using Loda.Framework.Rabbit;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using Mellatec;
using Mellatec.Api;
using Mellatec.Api.Domain.Express;
using Mellatec.Api.Domain.LocalExpress;
using Mellatec.Api.Enums;
using Mellatec.Api.Eto;
using Mellatec.Api.Request.Admin;
using Mellatec.Api.Response.Admin;
using Mellatec.Api.Response.Express;
using Mellatec.Data.SqlClient;
using Mellatec.Portal.ApiClient;
using Mellatec.Portal.Model.Enums;
using Mellatec.Server.Services;
using Mellatec.Server.Services.Contracts;
using Mellatec.Trace.ServerSide;
using Mellatec.Utilities.Helpers;

namespace PelbeRex.AdminApi.Core
{
    /// <summary>
    /// 快递服务通用
    /// </summary>
    public class LocalExpress
    {
        /// <summary>
        /// 包裹与订单收费状态所在的数据库
        /// </summary>
        private const DB.DataBase ChargeStateDataBase = (DB.DataBase)32;

        /// <summary>
        /// 揽件快递列表
        /// </summary>
        /// <param name="page_size"></param>
        /// <param name="page_number"></param>
        /// <param name="query_value"></param>
        /// <param name="sort"></param>
        /// <param name="Language"></param>
        /// <returns></returns>
        public ExpressListResponse GetExpressList(string page_size, string page_number, string query_value, string sort, string Language)
        {
            // Paged list. The four string arguments go to dbo.GetBusinessExpressList as they are,
            // so any parsing of page size, page number, filter and sort happens in the procedure.
            // The procedure is expected to repeat the total count in a row_count column, and only
            // the first row's value is read.
            ExpressListResponse response = new ExpressListResponse();
            List<BusinessExpressList> list = new List<BusinessExpressList>();
            try
            {
                SqlParameter[] para = {
                                        new SqlParameter("@page_size",page_size),
                                        new SqlParameter("@page_number",page_number),
                                        new SqlParameter("@query_value",query_value),
                                        new SqlParameter("@sort",sort)
                                      };

                // Only table 0 is used. If the procedure returns no result set, Tables[0] throws,
                // and the catch turns that into ExceptionDeal's generic error.
                DataSet DS = DB.GetDataSet(DB.DataBase.TaltaNorAdminWorkDB, "dbo.GetBusinessExpressList", para);
                DataTable dt = null;
                if (DS.Tables[0].Rows.Count > 0)
                {
                    dt = DS.Tables[0];
                    if (null != dt)
                    {
                        list = dt.ToList<BusinessExpressList>();
                        // row_count must parse as an int. A DBNull becomes an empty string and,
                        // like any non-numeric text, makes int.Parse throw FormatException inside
                        // the try, so the caller gets the generic localized exception rather than
                        // a partial page.
                        response.TotalCount = int.Parse(DS.Tables[0].Rows[0]["row_count"].ToString()); //总页数
                    }
                }
                else
                {
                    // An empty page is not an exception. The caller gets ErrCode "2" with the
                    // empty list and TotalCount left at its default.
                    response.ErrCode = "2";
                    response.Message = "没有数据";
                }
            }
            catch (Exception ex)
            {
                // ExceptionDeal always throws, so on any failure the return below is never
                // reached, and the original message only goes to the log.
                ExceptionDeal("获取揽件快递列表", ex.Message, Language);
            }


            // Reached only on success or on the no-data path. On the no-data path the list is the
            // empty one created at the top, never null.
            response.BusinessExpressList = list;

            return response;
        }


        /// <summary>
        /// 集包列表
        /// </summary>
        /// <param name="page_size"></param>
        /// <param name="page_number"></param>
        /// <param name="query_value"></param>
        /// <param name="sort"></param>
        /// <param name="Language"></param>
        /// <returns></returns>
        public StockOutCollectBoxesListResponse GetStockOutCollectBoxesList(string page_size, string page_number, string query_value, string sort, string Language)
        {
            // Same shape as GetExpressList, but it calls dbo.GetStockOutCollectBoxesList and maps
            // StockOutCollectBoxesList rows. The same row_count contract, no-data ErrCode "2" and
            // throw-on-failure behaviour apply.
            StockOutCollectBoxesListResponse response = new StockOutCollectBoxesListResponse();
            List<StockOutCollectBoxesList> list = new List<StockOutCollectBoxesList>();
            try
            {
                SqlParameter[] para = {
                                        new SqlParameter("@page_size",page_size),
                                        new SqlParameter("@page_number",page_number),
                                        new SqlParameter("@query_value",query_value),
                                        new SqlParameter("@sort",sort)
                                      };

                // Table 0 holds both the page rows and the row_count column read below.
                DataSet DS = DB.GetDataSet(DB.DataBase.TaltaNorAdminWorkDB, "dbo.GetStockOutCollectBoxesList", para);
                DataTable dt = null;
                if (DS.Tables[0].Rows.Count > 0)
                {
                    dt = DS.Tables[0];
                    if (null != dt)
                    {
                        list = dt.ToList<StockOutCollectBoxesList>();
                        response.TotalCount = int.Parse(DS.Tables[0].Rows[0]["row_count"].ToString()); //总页数
                    }
                }
                else
                {
                    response.ErrCode = "2";
                    response.Message = "没有数据";
                }
            }
            catch (Exception ex)
            {
                ExceptionDeal("获取集包的列表", ex.Message, Language);
            }


            response.StockOutCollectBoxesList = list;

            return response;
        }


        /// <summary>
        /// 发货单列表
        /// </summary>
        /// <param name="page_size"></param>
        /// <param name="page_number"></param>
        /// <param name="query_value"></param>
        /// <param name="sort"></param>
        /// <param name="Language"></param>
        /// <returns></returns>
        public StockOutCheckInfoListResponse GetStockOutCheckInfoList(string page_size, string page_number, string query_value, string sort, string Language)
        {
            // Dispatch-note list built the same way from dbo.GetStockOutCheckInfoList. An empty
            // page gives ErrCode "2", and any failure throws through ExceptionDeal.
            StockOutCheckInfoListResponse response = new StockOutCheckInfoListResponse();
            List<StockOutCheckInfoList> list = new List<StockOutCheckInfoList>();
            try
            {
                SqlParameter[] para = {
                                        new SqlParameter("@page_size",page_size),
                                        new SqlParameter("@page_number",page_number),
                                        new SqlParameter("@query_value",query_value),
                                        new SqlParameter("@sort",sort)
                                      };

                // As in the other two list readers, a missing result set makes the Tables[0] index
                // throw inside the try.
                DataSet DS = DB.GetDataSet(DB.DataBase.TaltaNorAdminWorkDB, "dbo.GetStockOutCheckInfoList", para);
                DataTable dt = null;
                if (DS.Tables[0].Rows.Count > 0)
                {
                    dt = DS.Tables[0];
                    if (null != dt)
                    {
                        list = dt.ToList<StockOutCheckInfoList>();
                        response.TotalCount = int.Parse(DS.Tables[0].Rows[0]["row_count"].ToString()); //总页数
                    }
                }
                else
                {
                    response.ErrCode = "2";
                    response.Message = "没有数据";
                }
            }
            catch (Exception ex)
            {
                ExceptionDeal("获取发货单的列表", ex.Message, Language);
            }
            response.StockOutCheckInfoList = list;

            return response;
        }


        /// <summary>
        /// 揽件报价
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public GetBusinessExpressPriceResponse GetBusinessExpressPrice(GetBusinessExpressPriceRequest m)
        {
            // Quotes by calling dbo.GetBusinessExpressPrice with transport type, weight, volume
            // and the source and target warehouses. On success the response object is built
            // entirely from the procedure's result table.
            GetBusinessExpressPriceResponse response = new GetBusinessExpressPriceResponse();
            try
            {
                SqlParameter[] para = {
                                        new SqlParameter("@ExpressTranTypeId",m.ExpressTranTypeId),
                                        new SqlParameter("@Weight",m.Weight),
                                        new SqlParameter("@Volume",m.Volume),
                                        new SqlParameter("@WarehouseId",m.WarehouseId),
                                        new SqlParameter("@TargetWarehouseId",m.TargetWarehouseId)
                                      };

                DataSet DS = DB.GetDataSet(DB.DataBase.TaltaNorAdminWorkDB, "dbo.GetBusinessExpressPrice", para);
                DataTable dt = null;
                if (DS.Tables[0].Rows.Count > 0)
                {
                    dt = DS.Tables[0];
                    if (null != dt)
                    {

                        // ToEntity replaces the response created above, so what ToEntity produces
                        // from table 0 is what the caller receives.
                        response = dt.ToEntity<GetBusinessExpressPriceResponse>();

                    }
                }
                else
                {
                    // No rows gives a normal return with ErrCode "2" instead of a price, so
                    // callers must check ErrCode before reading any amount.
                    response.ErrCode = "2";
                    response.Message = "没有数据";
                }
            }
            catch (Exception ex)
            {

                // Logs under the quote label using the request's own Language and throws the
                // localized generic exception.
                ExceptionDeal("报价", ex.Message, m.Language);
            }

            return response;
        }
        /// <summary>
        /// 揽件报价
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        [Obsolete("2025-09-08 标记为弃用，改用GetLocalExpressFreightAmount")]
        public GetBusinessExpressPriceResponse GetBusinessExpressPriceV2(GetBusinessExpressPriceRequest m)
        {
            // Gets a warehouse-to-warehouse estimate from dbo.GetExpressPackageEstimateFreight.
            // Unlike the first quote method, it sends Language and reads a status column named
            // code before it reads Price.
            GetBusinessExpressPriceResponse response = new GetBusinessExpressPriceResponse();
            try
            {
                SqlParameter[] para = {
                                        new SqlParameter("@FromWareId",m.WarehouseId),
                                        new SqlParameter("@ToWareId",m.TargetWarehouseId),
                                        new SqlParameter("@Weight",m.Weight),
                                        new SqlParameter("@Volume",m.Volume),
                                        new SqlParameter("@Language", m.Language)
                                      };

                DataSet DS = DB.GetDataSet(DB.DataBase.TaltaNorAdminWorkDB, "dbo.GetExpressPackageEstimateFreight", para);
                DataTable dt = null;
                if (DS.Tables[0].Rows.Count > 0)
                {
                    dt = DS.Tables[0];
                    // Codes "0" to "5" each throw a MellatecException in the
                    // StoreKeeperService/ManageOmni range, with "0" and "1" sharing one number.
                    // Only "100" yields a price. Any other code leaves FreightAmount at its
                    // default and returns normally.
                    switch (dt.Rows[0]["code"].ToString())
                    {
                        case "0":
                            throw new MellatecException((int)ErrorCode.StoreKeeperService, (int)SubErrorCode.ManageOmni, 74, m.Language);
                        case "1":
                            throw new MellatecException((int)ErrorCode.StoreKeeperService, (int)SubErrorCode.ManageOmni, 74, m.Language);
                        case "2":
                            throw new MellatecException((int)ErrorCode.StoreKeeperService, (int)SubErrorCode.ManageOmni, 75, m.Language);
                        case "3":
                            throw new MellatecException((int)ErrorCode.StoreKeeperService, (int)SubErrorCode.ManageOmni, 76, m.Language);
                        case "4":
                            throw new MellatecException((int)ErrorCode.StoreKeeperService, (int)SubErrorCode.ManageOmni, 77, m.Language);
                        case "5":
                            throw new MellatecException((int)ErrorCode.StoreKeeperService, (int)SubErrorCode.ManageOmni, 78, m.Language);
                        case "100":
                            string price = dt.Rows[0]["Price"].ToString();
                            // Convert.ToDecimal parses with the current culture, so a Price of
                            // "12.50" becomes 12.50m. An empty value throws FormatException and
                            // ends in the generic catch.
                            response.FreightAmount = Convert.ToDecimal(price);
                            break;
                    }
                }
                else
                {
                    // The System.Exception thrown by ExceptionDeal here is not a
                    // MellatecException. It therefore lands in the generic catch below, which logs
                    // a second time and throws a new exception with the same localized text.
                    ExceptionDeal("报价", "未获取数据", m.Language);
                }
            }
            catch (MellatecException yex)
            {
                // Coded errors from the switch are rethrown before the generic catch can replace
                // them, so the caller sees the specific error number.
                throw yex;
            }
            catch (Exception ex)
            {

                ExceptionDeal("报价", ex.Message, m.Language);
            }

            return response;
        }

        /// <summary>
        /// 获取揽件快递信息
        /// </summary>
        /// <param name="m"></param>
        /// <returns></returns>
        public ExpressModelResponse GetExpressModel(Guid id, string para_list, string Language)
        {
            // Reads three result sets from GetModel with op_type BusinessExpressModel: header,
            // goods lines and uploaded pictures. The header becomes the response. Each list is
            // attached only when its table has rows; otherwise the property keeps the value the
            // response type starts with.
            ExpressModelResponse response = new ExpressModelResponse();
            List<ExpressPackageItemsModel> list = new List<ExpressPackageItemsModel>();
            List<ExpressPicDto> listPic = new List<ExpressPicDto>();
            try
            {
                // The procedure must return at least three tables for this op_type. Fewer makes
                // Tables[1] or Tables[2] throw, which ends in ExceptionDeal.
                DataSet ds = GetModel(id, "BusinessExpressModel", para_list);

                DataTable dt = ds.Tables[0];//开单信息
                DataTable dt1 = ds.Tables[1];//货品详情信息
                DataTable dt2 = ds.Tables[2];//上传图片信息

                if (dt != null && dt.Rows.Count > 0)
                {
                    // The header replaces the whole response object, so it must be mapped before
                    // the lists are attached. Attaching the lists first would lose them.
                    response = dt.ToEntity<ExpressModelResponse>();
                }
                if (dt1 != null && dt1.Rows.Count > 0)
                {
                    list = dt1.ToList<ExpressPackageItemsModel>();
                    response.ListExpressPackageItemsModel = list;
                }
                if (dt2 != null && dt2.Rows.Count > 0)
                {
                    listPic = dt2.ToList<ExpressPicDto>();
                    response.ListExpressPic = listPic;
                }
            }
            catch (Exception ex)
            {
                // Uses the same log label as the quote methods; only the logged reason tells these
                // failures apart.
                ExceptionDeal("报价", ex.Message, Language);
            }
            return response;
        }

        /// <summary>
        /// 获取揽件快递操作日志
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public ExpressLogModelResponse GetExpressLogModel(Guid id, string para_list, string Language)
        {
            // Returns the operation-log rows from table 0 of GetModel with op_type
            // BusinessExpressLogModel. With no rows, ExpressLoglist keeps the value the response
            // type starts with.
            ExpressLogModelResponse response = new ExpressLogModelResponse();
            List<ExpressLog> list = new List<ExpressLog>();
            try
            {
                DataSet ds = GetModel(id, "BusinessExpressLogModel", para_list);

                DataTable dt = ds.Tables[0];//操作日志

                if (dt != null && dt.Rows.Count > 0)
                {
                    list = dt.ToList<ExpressLog>();
                    response.ExpressLoglist = list;
                }
            }
            catch (Exception ex)
            {

                ExceptionDeal("获取快递操作日志", ex.Message, Language);
            }
            return response;
        }

        /// <summary>
        /// Reads identity-document data for an express through GetModel with op_type
        /// CustomerIdentityInfoes. The response is built from table 0 only when it has rows, and a
        /// failure is logged under the same label as the operation-log reader.
        /// </summary>
        public CustomerIdentityInfoesForExpressIdResponse GetCustomerIdentityInfoesForExpressIdResponse(Guid id, string para_list, string Language)
        {
            CustomerIdentityInfoesForExpressIdResponse response = new CustomerIdentityInfoesForExpressIdResponse();
            
            try
            {
                DataSet ds = GetModel(id, "CustomerIdentityInfoes", para_list);

                DataTable dt = ds.Tables[0];//身份证

                if (dt != null && dt.Rows.Count > 0)
                {
                    response = dt.ToEntity<CustomerIdentityInfoesForExpressIdResponse>(); 
                }
            }
            catch (Exception ex)
            {

                ExceptionDeal("获取快递操作日志", ex.Message, Language);
            }
            return response;
        }


        /// <summary>
        /// 获取集包明细详情
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public StockOutCollectBoxesModelResponse GetStockOutCollectBoxesModel(Guid id, string para_list, string Language)
        {
            // Reads two tables for op_type StockOutCollectBoxesModel. The header maps onto the
            // response, and the detail rows become BusinessExpressList items, the same row type as
            // the pickup list.
            StockOutCollectBoxesModelResponse response = new StockOutCollectBoxesModelResponse();
            List<BusinessExpressList> list = new List<BusinessExpressList>();
            try
            {
                DataSet ds = GetModel(id, "StockOutCollectBoxesModel", para_list);

                DataTable dt = ds.Tables[0];//发货单信息
                DataTable dt1 = ds.Tables[1];//集包明细

                if (dt != null && dt.Rows.Count > 0)
                {
                    response = dt.ToEntity<StockOutCollectBoxesModelResponse>();
                }
                if (dt1 != null && dt1.Rows.Count > 0)
                {
                    list = dt1.ToList<BusinessExpressList>();
                    response.BusinessExpressList = list;
                }
            }
            catch (Exception ex)
            {

                ExceptionDeal("获取集包明细", ex.Message, Language);
            }

            return response;
        }


        /// <summary>
        /// 获取发货单明细详情
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public StockOutCheckInfoModelResponse GetStockOutCheckInfoModel(Guid id, string para_list, string Language)
        {
            // Reads two tables for op_type StockOutCheckInfoModel. Unlike its siblings, it checks
            // only that each table exists, so ToEntity and ToList run even on empty tables and the
            // list is attached even with no rows.
            StockOutCheckInfoModelResponse response = new StockOutCheckInfoModelResponse();
            List<StockOutCollectBoxesList> list = new List<StockOutCollectBoxesList>();
            try
            {
                DataSet ds = GetModel(id, "StockOutCheckInfoModel", para_list);

                DataTable dt = ds.Tables[0];//发货单信息
                DataTable dt1 = ds.Tables[1];//发货单明细

                if (dt != null)
                {
                    response = dt.ToEntity<StockOutCheckInfoModelResponse>();
                }
                if (dt1 != null)
                {
                    list = dt1.ToList<StockOutCollectBoxesList>();
                    response.StockOutCollectBoxesList = list;
                }
            }
            catch (Exception ex)
            {

                ExceptionDeal("获取发货单明细", ex.Message, Language);
            }

            return response;

        }


        /// <summary>
        /// 包签 or 件签成功 之后 查询 
        /// </summary>
        /// <param name="id"></param>
        /// <param name="op_type"></param>
        /// <param name="Language"></param>
        /// <returns></returns>
        public List<OperAfterGetExpressModelResponse> GetOperAfterExpressModel(Guid id, string para_list, string op_type, string Language)
        {
            // Called after a package or piece label scan succeeds. op_type is passed straight
            // through as GetModel's operation name, so the caller chooses which query the
            // procedure runs.
            List<OperAfterGetExpressModelResponse> list = new List<OperAfterGetExpressModelResponse>();
            try
            {
                DataSet ds = GetModel(id, op_type, para_list);

                DataTable dt = ds.Tables[0];//包签查询

                if (dt != null && dt.Rows.Count > 0)
                {
                    list = dt.ToList<OperAfterGetExpressModelResponse>();
                }
                if (list.Count > 0)
                {
                    // Each row with status 15 triggers one notification, in list order. If a
                    // notification fails, SendInfoForCustomer throws; the loop stops, the
                    // remaining rows get no notice, and the catch below calls ExceptionDeal a
                    // second time.
                    foreach (var a in list)
                    {
                        //包裹产生取件码，给包裹 取件人 推送

                        if (a.ExpressStatuId == 15)
                        {
                            SendInfoForCustomer(a.CustomerId, a.ExpressId, Language);
                        }
                    }
                }
            }
            catch (Exception ex)
            {

                ExceptionDeal("包签与件签成功后获取验证码", ex.Message, Language);
            }

            return list;
        }


        /// <summary>
        /// 推送 包裹已经产生取件码
        /// </summary>
        /// <param name="CustomerId"></param>
        /// <param name="ExpressId"></param>
        public void SendInfoForCustomer(long CustomerId, Guid ExpressId, string Language)
        {
            // Resolves INotifyService from Kernel on every call and creates one
            // WarehouseLocalPackageIsGeneratedForPickup task for a single customer, with ExpressId
            // as the business id. Any failure is logged and rethrown as the localized generic
            // exception, so callers cannot tell a notify failure from other errors.
            try
            {
                //快递已经产生取件码   业务Id  ExpressId
                var messageService = Kernel.GetService<INotifyService>();
                List<long> CustomerIds = new List<long>();
                CustomerIds.Add(CustomerId);
                messageService.CreateNotificationTask(
                         CustomerIds,
                         ExpressId,
                         SendNoticeType.WarehouseLocalPackageIsGeneratedForPickup
                     );
            }
            catch (Exception ex)
            {

                ExceptionDeal("包裹产生了取件码，但是插入推送机制中出错，请检查", ex.Message, Language); ;
            }


        }



        /// <summary>
        /// Logs "label, reason" at info level and then always throws a plain System.Exception whose
        /// text depends only on Language. CN and any unrecognised or null value give the Chinese
        /// text, EN the English text, and CH a third localized text. Because it never returns, the
        /// return statements after callers' catch blocks run only on success.
        /// </summary>
        private void ExceptionDeal(string ListName, string ErrMessage, string Language)
        {
            Instance.Info(string.Format(ListName + "，失败原因：{0}", ErrMessage));

            switch (Language)
            {
                case "CN":
                    throw new System.Exception("内部出错,请联系管理人员");
                case "EN":
                    throw new System.Exception("Internal error , please contact manager");
                case "CH":
                    throw new System.Exception("ផ្ទៃក្នុងមានបញ្ហា សូមទាក់ទងអ្នកគ្រប់គ្រង");
                default:
                    throw new System.Exception("内部出错,请联系管理人员");
            }

        }

        /// <summary>
        /// OkStaus 1 means failure. StatusErrorcode is "a.b.c", which is split into the three ints
        /// of a MellatecException: "10.3.7" gives 10, 3 and 7. An empty code throws a generic error.
        /// A code without three numeric parts throws during parsing.
        /// </summary>
        private void ExceptionOperDeal(int okstaus, string StatusErrorcode, string ListName, string Language)
        {
            // Any OkStaus other than 1, including 0, counts as success and the method does
            // nothing.
            if (okstaus == 1)
            {
                // A null code is not equal to string.Empty, so it reaches Split and throws
                // NullReferenceException. The calling Oper method's generic catch then turns that
                // into ExceptionDeal's message.
                if (StatusErrorcode != string.Empty)
                {
                    string[] Value = StatusErrorcode.Split('.');
                    throw new MellatecException(int.Parse(Value[0]), int.Parse(Value[1]), int.Parse(Value[2]), Language);
                }
                else
                {
                    // The System.Exception thrown here is caught by the calling Oper method's
                    // generic catch. It is therefore logged twice and replaced by a new exception
                    // with the same localized text.
                    ExceptionDeal(ListName, "内部出错", Language);
                }
            }
        }


        /// <summary>
        /// 揽件业务状态操作
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public OperResultValueResponse OperActionBusinessExpress(Guid ExpressId, string query_value, DataTable data, DataTable datePic, string Language)
        {
            // Sends the express id, a free-form query_value and two table-valued parameters,
            // package items and pictures, to dbo.OperActionBusinessExpress. The DataTables must
            // match the column layout of the procedure's structured types or the call is rejected.
            // Table 0 of the result is read as an OkStaus/StatusErrorcode result.
            OperResultValueResponse response = new OperResultValueResponse();

            try
            {


                // The parameters are typed explicitly because Structured cannot be inferred from a
                // value. Values are then assigned by index, so adding a parameter means keeping
                // the array order and the index assignments in step.
                SqlParameter[] para = { new SqlParameter("@ExpressId", SqlDbType.UniqueIdentifier),
                                        new SqlParameter("@query_value", SqlDbType.NVarChar),
                                        new SqlParameter("@udt_ExpressPackageItems", SqlDbType.Structured),
                                         new SqlParameter("@udt_ExpressPicList", SqlDbType.Structured)
                                      };
                para[0].Value = ExpressId;
                para[1].Value = query_value;
                para[2].Value = data;
                para[3].Value = datePic;



                DataSet ds = DB.GetDataSet(DB.DataBase.TaltaNorAdminWorkDB, "dbo.OperActionBusinessExpress", para);

                DataTable dt = ds.Tables[0];
                if (null != dt)
                {
                    // The mapped result carries OkStaus and StatusErrorcode. Passing them to
                    // ExceptionOperDeal right after mapping is what turns a procedure-level
                    // failure into an exception instead of a returned object.
                    response = dt.ToEntity<OperResultValueResponse>();

                    //增加 异常辅助操作
                    ExceptionOperDeal(response.OkStaus, response.StatusErrorcode, "操作包裹揽件1", Language);
                }

            }
            catch (MellatecException yex)
            {
                // Keeps the coded error from ExceptionOperDeal. Without this catch, the generic
                // one below would replace it with ExceptionDeal's message.
                throw yex;
            }
            catch (Exception ex)
            {

                ExceptionDeal("操作包裹揽件", ex.Message, Language);
            }

            return response;
        }



        /// <summary>
        /// 通过ExpressNo快递编号 查询揽件业务信息 是否存在
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public OperResultValueResponse OperActionBusinessExpressForExpressNo(string ExpressNo, string query_value, string Language)
        {
            // Same result contract as OperActionBusinessExpress, but keyed by express number
            // through dbo.OperActionBusinessExpressForExpressNo. OkStaus 1 becomes an exception;
            // otherwise the mapped result is returned.
            OperResultValueResponse response = new OperResultValueResponse();

            try
            {


                SqlParameter[] para = { new SqlParameter("@ExpressNo", SqlDbType.NVarChar),
                                        new SqlParameter("@query_value", SqlDbType.NVarChar)
                                      };
                para[0].Value = ExpressNo;
                para[1].Value = query_value;

                DataSet ds = DB.GetDataSet(DB.DataBase.TaltaNorAdminWorkDB, "dbo.OperActionBusinessExpressForExpressNo", para);

                DataTable dt = ds.Tables[0];
                if (null != dt)
                {
                    response = dt.ToEntity<OperResultValueResponse>();

                    //增加 异常辅助操作
                    ExceptionOperDeal(response.OkStaus, response.StatusErrorcode, "通过ExpressNo查单号是否存在1", Language);
                }

            }
            catch (MellatecException yex)
            {
                throw yex;
            }
            catch (Exception ex)
            {

                ExceptionDeal("通过ExpressNo查单号是否存在", ex.Message, Language);
            }

            return response;
        }



        /// <summary>
        /// 操作集包
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public OperResultValueResponse OperActionTypeStockOutCollectBoxes(Guid ExpressId, string op_type, string query_value, string Language)
        {
            // Runs dbo.OperActionTypeStockOutCollectBoxes, with op_type selecting the action. The
            // Guid argument named ExpressId is sent as @UniqueId. Result and error handling match
            // the other Oper methods.
            OperResultValueResponse response = new OperResultValueResponse();

            try
            {


                SqlParameter[] para = { new SqlParameter("@UniqueId", SqlDbType.UniqueIdentifier),
                                        new SqlParameter("@op_type", SqlDbType.NVarChar),
                                        new SqlParameter("@query_value", SqlDbType.NVarChar)
                                      };
                para[0].Value = ExpressId;
                para[1].Value = op_type;
                para[2].Value = query_value;

                DataSet ds = DB.GetDataSet(DB.DataBase.TaltaNorAdminWorkDB, "dbo.OperActionTypeStockOutCollectBoxes", para);

                DataTable dt = ds.Tables[0];
                if (null != dt)
                {
                    response = dt.ToEntity<OperResultValueResponse>();

                    //增加 异常辅助操作
                    ExceptionOperDeal(response.OkStaus, response.StatusErrorcode, "操作包裹明细1", Language);
                }

            }
            catch (MellatecException yex)
            {
                throw yex;
            }
            catch (Exception ex)
            {

                ExceptionDeal("操作包裹明细", ex.Message, Language);
            }

            return response;
        }




        #region 快递QRCODE操作
        #region 包签件签和取件操作
        /// <summary>
        ///实现  包签件签和快递放货操作
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
       
        public OperResultValueResponse OperActionBusinessExpressStatus(string ExpressNo, string query_value, string Language)
        {
            // Scan-driven status change by express number through
            // dbo.OperActionBusinessExpressStatus. The procedure decides which transition applies;
            // this wrapper only maps the result and raises on OkStaus 1.
            OperResultValueResponse response = new OperResultValueResponse();

            try
            {


                SqlParameter[] para = { new SqlParameter("@ExpressNo", SqlDbType.NVarChar),
                                        new SqlParameter("@query_value", SqlDbType.NVarChar)
                                      };
                para[0].Value = ExpressNo;
                para[1].Value = query_value;

                DataSet ds = DB.GetDataSet(DB.DataBase.TaltaNorAdminWorkDB, "dbo.OperActionBusinessExpressStatus", para);

                DataTable dt = ds.Tables[0];
                if (null != dt)
                {
                    response = dt.ToEntity<OperResultValueResponse>();

                    //增加 异常辅助操作
                    ExceptionOperDeal(response.OkStaus, response.StatusErrorcode, "件签与快递放货操作1", Language);
                }

            }
            catch (MellatecException yex)
            {
                throw yex;
            }
            catch (Exception ex)
            {

                ExceptionDeal("件签与快递放货操作", ex.Message, Language);
            }

            return response;
        }


        /// <summary>
        /// 实现   包签操作 
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public OperResultValueResponse OperActionPackageSignature(string CollectSerialNo, string query_value, string Language)
        {
            // Package-label scan by collect serial number through dbo.OperActionPackageSignature.
            // It reuses the log labels of OperActionBusinessExpressStatus, so log entries from the
            // two operations read the same.
            OperResultValueResponse response = new OperResultValueResponse();

            try
            {


                SqlParameter[] para = { new SqlParameter("@CollectSerialNo", SqlDbType.NVarChar),
                                        new SqlParameter("@query_value", SqlDbType.NVarChar)
                                      };
                para[0].Value = CollectSerialNo;
                para[1].Value = query_value;

                DataSet ds = DB.GetDataSet(DB.DataBase.TaltaNorAdminWorkDB, "dbo.OperActionPackageSignature", para);

                DataTable dt = ds.Tables[0];
                if (null != dt)
                {
                    response = dt.ToEntity<OperResultValueResponse>();

                    //增加 异常辅助操作
                    ExceptionOperDeal(response.OkStaus, response.StatusErrorcode, "件签与快递放货操作1", Language);
                }

            }
            catch (MellatecException yex)
            {
                throw yex;
            }
            catch (Exception ex)
            {

                ExceptionDeal("件签与快递放货操作", ex.Message, Language);
            }

            return response;

        }

        #endregion

        #region 发货单扫描操作和快递打包扫描操作

        /// <summary>
        ///实现  操作扫描发货单 
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public OperResultValueResponse OperActionStockOutCheckInfo(Guid? UniqueId, string CollectSerialNo, string query_value, string Language)
        {
            // Dispatch-note scan through dbo.OperActionStockOutCheckInfo, with the same OkStaus
            // handling as the other Oper methods.
            OperResultValueResponse response = new OperResultValueResponse();

            try
            {


                SqlParameter[] para = { new SqlParameter("@UniqueId", SqlDbType.UniqueIdentifier),
                                        new SqlParameter("@CollectSerialNo", SqlDbType.NVarChar),
                                        new SqlParameter("@query_value", SqlDbType.NVarChar)
                                      };
                // A null UniqueId leaves the parameter's Value as a C# null. ADO.NET does not send
                // that as SQL NULL, so the procedure sees the parameter as not supplied.
                para[0].Value = UniqueId;
                para[1].Value = CollectSerialNo;
                para[2].Value = query_value;

                DataSet ds = DB.GetDataSet(DB.DataBase.TaltaNorAdminWorkDB, "dbo.OperActionStockOutCheckInfo", para);

                DataTable dt = ds.Tables[0];
                if (null != dt)
                {
                    response = dt.ToEntity<OperResultValueResponse>();

                    //增加 异常辅助操作
                    ExceptionOperDeal(response.OkStaus, response.StatusErrorcode, "操作扫描发货单1", Language);
                }

            }
            catch (MellatecException yex)
            {
                throw yex;
            }
            catch (Exception ex)
            {

                ExceptionDeal("操作扫描发货单", ex.Message, Language);
            }

            return response;
        }



        /// <summary>
        ///实现  操作扫描集包
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public OperResultValueResponse OperActionStockOutCollectBoxes(Guid? UniqueId, string ExpressNo, string query_value, string Language)
        {
            // Sends the box id and the scanned express number to
            // dbo.OperActionStockOutCollectBoxes. A null UniqueId has the same not-supplied effect
            // as in OperActionStockOutCheckInfo.
            OperResultValueResponse response = new OperResultValueResponse();

            try
            {


                SqlParameter[] para = { new SqlParameter("@UniqueId", SqlDbType.UniqueIdentifier),
                                        new SqlParameter("@ExpressNo", SqlDbType.NVarChar),
                                        new SqlParameter("@query_value", SqlDbType.NVarChar)
                                      };
                para[0].Value = UniqueId;
                para[1].Value = ExpressNo;
                para[2].Value = query_value;

                DataSet ds = DB.GetDataSet(DB.DataBase.TaltaNorAdminWorkDB, "dbo.OperActionStockOutCollectBoxes", para);

                DataTable dt = ds.Tables[0];
                if (null != dt)
                {
                    response = dt.ToEntity<OperResultValueResponse>();

                    //增加 异常辅助操作
                    ExceptionOperDeal(response.OkStaus, response.StatusErrorcode, "操作扫描集包1", Language);
                }

            }
            catch (MellatecException yex)
            {
                throw yex;
            }
            catch (Exception ex)
            {

                ExceptionDeal("操作扫描集包", ex.Message, Language);
            }

            return response;
        }
        #endregion
        #endregion



        /// <summary>
        /// Confirms an existing pickup. It validates the express, rebuilds its fees, package items,
        /// split numbers, contact, pictures and extension row from the request, and saves
        /// everything in one SaveChanges. Each PackageItem2FinanceDetails fee item follows an
        /// upsert-or-delete rule: a positive amount updates or creates its row, and zero or a
        /// missing amount deletes it. Every validation throw happens before the save, so a rejected
        /// request changes nothing.
        /// </summary>
        public MellatecResponse OperLocalBusinessExpress(ExpressCofirmRequest req, string userName, long userId)
        {
            // Used as the 1 in 1 − FeeRate when the COD amount is netted for the freight-deduction
            // check.
            const int CurrencyCofficient = 1;
            try
            {
                var service = new ExpressService();
                using (var dc = new ErpEntities())
                {
                    // Looked up by ExpressId. The request's WarehouseId must then equal the
                    // express's own warehouse.
                    var express = dc.BusinessExpresses.FirstOrDefault(x => x.ExpressId == req.ExpressId);
                    if (express == null)
                    {
                        throw new MellatecException("该ExpressNo单号不存在,请联系总部。");
                    }
                    if (express.WarehouseId != req.WarehouseId)
                        throw new MellatecException("揽件仓必须和工作仓一致");
                    // Only the three pre-confirmation statuses may be processed. WaitConfirm is
                    // also a status this method can set, so an express confirmed once can be
                    // confirmed again, and everything below is rewritten on each pass.
                    if (express.ExpressStatuId != (byte)ExpressStatus.WaitOperation &&
                        express.ExpressStatuId != (byte)ExpressStatus.WaitSignature &&
                        express.ExpressStatuId != (byte)ExpressStatus.WaitConfirm)
                    {
                        throw new MellatecException("该包裹已经处理，请勿重复操作揽件功能");
                    }

                    var customer = dc.Customers.FirstOrDefault(p => p.CustomerId == express.CustomerId);
                    if (customer == null)
                    {
                        throw new MellatecException("未找到客户信息");
                    }

                    // Collects the amounts sent in the flash-delivery quote message. Each key is
                    // added at most once per call, so each fee kind appears at most once.
                    Dictionary<byte, decimal> feeDictionary = new Dictionary<byte, decimal>();
                    decimal transportPackageFee = 0;
                    // A positive declared goods value creates or updates the Tariff fee row; zero
                    // or null clears GoodAmount and deletes that row. The fee source id depends on
                    // ExpressSourceId: Storage and ReturnExpress each have their own id, and any
                    // other source uses the default.
                    if (req.GoodAmount > 0)
                    {
                        express.GoodAmount = req.GoodAmount;

                        byte sourceId = PelbeRexNoticeOfPatmentSourceEumns.WCBRBRKH.Value;

                        if (express.ExpressSourceId == (byte)ExpressSource.Storage)
                        {
                            sourceId = PelbeRexNoticeOfPatmentSourceEumns.WCBUMAXRKCK.Value;
                        }
                        else if (express.ExpressSourceId == (byte)ExpressSource.ReturnExpress)
                        {
                            sourceId = PelbeRexNoticeOfPatmentSourceEumns.WCBRBRKZT.Value;
                        }

                        // ExpressService computes the fee from the source id, goods value and
                        // request currency. The result is also used later in the COD deduction
                        // check.
                        transportPackageFee = service.GetTransportPackageFeeAmount(dc, sourceId, express.GoodAmount.Value, req.CurrencyCode);
                        var express2FinanceDetails = dc.PackageItem2FinanceDetails.FirstOrDefault(p => p.FeeItem == (byte)FeeItem.Tariff && p.PackageId == express.ExpressId);
                        if (express2FinanceDetails != null)
                        {
                            express2FinanceDetails.GoodAmount = express.GoodAmount;
                            express2FinanceDetails.Credit = transportPackageFee;
                            express2FinanceDetails.CurrencyCode = req.CurrencyCode;
                        }
                        else
                        {
                            service.CreatePackageItem2FinanceDetails(dc, express.ExpressId, express.ExpressNo, (byte)FeeItem.Tariff, express.GoodAmount, transportPackageFee, req.CurrencyCode);
                        }
                        feeDictionary.Add((byte)PelbeRexNoticeOfPatmentMiscEumns.TotalTransporationAmount, transportPackageFee);
                    }
                    else
                    {
                        express.GoodAmount = null;

                        var express2FinanceDetails = dc.PackageItem2FinanceDetails.FirstOrDefault(p => p.FeeItem == (byte)FeeItem.Tariff && p.PackageId == express.ExpressId);
                        if (express2FinanceDetails != null)
                        {
                            dc.PackageItem2FinanceDetails.DeleteObject(express2FinanceDetails);
                        }
                    }
                    express.ExpressTypeId = req.ExpressTypeId;
                    express.PayTypeId = req.PayTypeId;
                    express.CurrencyCode = req.CurrencyCode;
                    express.ExpressModeId = req.ExpressModeId;
                    express.CustomerRemark = req.CustomerRemark;
                    express.Remark = req.Remark;
                    // The status starts at WaitEstate and moves to WaitConfirm unless the express
                    // is COD without freight deduction or machine check is 1. For example, COD
                    // with IsCodFreightDeduction false and IsMachineCheck 0 stays WaitEstate,
                    // while a non-COD express with IsMachineCheck 0 becomes WaitConfirm.
                    express.ExpressStatuId = (byte)ExpressStatus.WaitEstate;//状态改为3
                    //COD包裹如果要机考需要先做费用核算
                    //体积单打印也需要做费用核算
                    if (!(express.PayTypeId == (byte)PayType.COD && !req.IsCodFreightDeduction) && req.IsMachineCheck != 1)
                        express.ExpressStatuId = (byte)ExpressStatus.WaitConfirm;

                    var extend = dc.BusinessExpressExtends.FirstOrDefault(x => x.ExpressId == express.ExpressId);
                    // FirstOrDefault gives the type's default when the customer has no COD service
                    // row. The value is copied onto the extension row and drives the COD netting
                    // below.
                    var customerFeeRate = dc.CustomerCodServices.Where(x => x.CustomerId == express.CustomerId).Select(x => x.FeeRate).FirstOrDefault();
                    if (extend != null)
                    {
                        extend.TranToolId = req.TranToolId;
                        extend.PickupMethodId = req.PickupMethodId;
                        // When the request gives no IsDeliverGoods, delivery is assumed exactly
                        // when the pickup method is Destination.
                        extend.IsDeliverGoods = req.IsDeliverGoods ?? req.PickupMethodId == (byte)EnumPickupMethod.Destination;
                        extend.BillingMethod = req.BillingMethod;
                        if (req.CodAmount != null && req.CodAmount > 0)
                        {

                            // The COD amount goes through AmountCurrencyConvert with the express
                            // currency, while the recorded COD currency is the customer's default.
                            // Zero, negative or missing amounts clear both fields.
                            extend.CodAmount = AmountCurrencyConvert.UnitPrice(req.CodAmount.Value, express.CurrencyCode);
                            extend.CodCurrencyCode = customer.DefaultCurrencyCode;
                        }
                        else
                        {
                            extend.CodAmount = null;
                            extend.CodCurrencyCode = null;
                        }
                        extend.LicensePlate = req.LicensePlate;
                        extend.Destination = req.Destination;
                        extend.IsMachineCheck = req.IsMachineCheck;
                        extend.ModifiedOn = DateTime.Now;
                        extend.ModifiedByName = userName;
                        extend.FeeRate = customerFeeRate;
                    }
                    else
                    {
                        // Created only when the express has no extension row yet. It gets creation
                        // stamps instead of modification stamps but otherwise the same values as
                        // the update branch.
                        extend = new BusinessExpressExtend()
                        {
                            UniqueId = Guid.NewGuid(),
                            ExpressId = express.ExpressId,
                            TranToolId = req.TranToolId,
                            PickupMethodId = req.PickupMethodId,
                            IsDeliverGoods = req.IsDeliverGoods ?? req.PickupMethodId == (byte)EnumPickupMethod.Destination,
                            BillingMethod = req.BillingMethod,
                            LicensePlate = req.LicensePlate,
                            Destination = req.Destination,
                            IsMachineCheck = req.IsMachineCheck
                        };
                        if (req.CodAmount != null && req.CodAmount > 0)
                        {

                            extend.CodAmount = AmountCurrencyConvert.UnitPrice(req.CodAmount.Value, express.CurrencyCode);
                            extend.CodCurrencyCode = customer.DefaultCurrencyCode;
                        }
                        else
                        {
                            extend.CodAmount = null;
                            extend.CodCurrencyCode = null;
                        }
                        extend.CreatedOn = DateTime.Now;
                        extend.CreatedByName = userName;
                        extend.FeeRate = customerFeeRate;
                        dc.BusinessExpressExtends.AddObject(extend);
                    }

                    // The CODFee row follows the same rule as the other fees. A positive converted
                    // COD amount updates or creates it and adds the CODAmount message entry; a
                    // null or non-positive amount deletes it.
                    if (extend.CodAmount != null)
                    {

                        if (extend.CodAmount.Value > 0)
                        {
                            var express2FinanceDetails = dc.PackageItem2FinanceDetails.FirstOrDefault(p => p.FeeItem == (byte)FeeItem.CODFee && p.PackageId == express.ExpressId);
                            if (express2FinanceDetails != null)
                            {
                                express2FinanceDetails.GoodAmount = extend.CodAmount;
                                express2FinanceDetails.Credit = extend.CodAmount;
                            }
                            else
                            {
                                service.CreatePackageItem2FinanceDetails(dc, express.ExpressId, express.ExpressNo, (byte)FeeItem.CODFee, express.GoodAmount, extend.CodAmount.Value, express.CurrencyCode);
                            }
                            feeDictionary.Add((byte)PelbeRexNoticeOfPatmentMiscEumns.CODAmount, extend.CodAmount.Value);
                        }
                        else
                        {
                            var express2FinanceDetails = dc.PackageItem2FinanceDetails.FirstOrDefault(p => p.FeeItem == (byte)FeeItem.CODFee && p.PackageId == express.ExpressId);
                            if (express2FinanceDetails != null)
                            {
                                dc.PackageItem2FinanceDetails.DeleteObject(express2FinanceDetails);
                            }
                        }
                    }
                    else
                    {
                        var express2FinanceDetails = dc.PackageItem2FinanceDetails.FirstOrDefault(p => p.FeeItem == (byte)FeeItem.CODFee && p.PackageId == express.ExpressId);
                        if (express2FinanceDetails != null)
                        {
                            dc.PackageItem2FinanceDetails.DeleteObject(express2FinanceDetails);
                        }
                    }

                    // These totals are filled by the package-line loop below and later overwrite
                    // the express's volume, weight and freight.
                    decimal totalVolume = 0;
                    decimal totalWeight = 0;
                    decimal totalCostWeight = 0;
                    int totalCount = 0;
                    decimal totalOwedAmount = 0;
                    // The item name comes from a dictionary lookup by type 154 and the express
                    // type. With no match it is null, and every stored package row gets that name.
                    string packageName = dc.Base_Dictionary.FirstOrDefault(p => p.Type == 154 && p.Value == express.ExpressTypeId)?.CnName;
                    List<Mellatec.Api.Domain.Express.ExpressPackageItem> list = new List<Mellatec.Api.Domain.Express.ExpressPackageItem>();
                    // Machine check, or no package lines, replaces the input with one placeholder
                    // line of count 1 and all sizes zero. With Weight or Count billing, that
                    // placeholder fails the weight check, so a machine-checked request billed that
                    // way throws the missing-weight error.
                    if (req.IsMachineCheck == 1 || req.ExpressPackageItemsInput == null || req.ExpressPackageItemsInput.Count <= 0)
                    {
                        //自己算税的时候默认有一个包裹
                        req.ExpressPackageItemsInput = new List<Mellatec.Api.Domain.LocalExpress.ExpressPackageItemsInput>()
                        {
                            new Mellatec.Api.Domain.LocalExpress.ExpressPackageItemsInput()
                            {
                                PackageCount = 1,
                                PackageLength = 0,
                                PackageWidth = 0,
                                PackageHeight = 0,
                                Volume= 0,
                                Weight= 0,
                                UnitPrice = 0,
                            }
                        };
                    }

                    // Volume billing maps every input line, with count defaulting to 1, and lets
                    // ExpressService.CalculateExpressFee set the fees for the customer's code. The
                    // returned list replaces the mapped one.
                    if (req.BillingMethod == (int)BillingMethod.Volume)//按照体积计价
                    {
                        list = req.ExpressPackageItemsInput.Select(x => new Mellatec.Api.Domain.Express.ExpressPackageItem()
                        {
                            UniqueId = Guid.NewGuid(),
                            PackageId = express.ExpressId,
                            ItemName = packageName,
                            PackageCount = x.PackageCount.GetValueOrDefault(1),
                            PackageLength = x.PackageLength,
                            PackageWidth = x.PackageWidth,
                            PackageHeight = x.PackageHeight,
                            Weight = x.Weight,
                            Volume = x.Volume,
                            UnitPrice = x.UnitPrice.GetValueOrDefault()
                        }).ToList();
                        list = service.CalculateExpressFee(string.Empty, customer.CustomerCode, list, req.BillingMethod);//算税
                    }
                    else if (req.BillingMethod == (int)BillingMethod.Weight || req.BillingMethod == (int)BillingMethod.Count)//按照重量计费、按照数量计费
                    {
                        // Weight and Count billing read only the first input line and ignore the
                        // rest. These lifted comparisons are false for null, so a missing weight,
                        // price, volume or count passes them. A null count then becomes 1, and a
                        // null weight gives CostWeight 0.
                        if (req.ExpressPackageItemsInput[0].Weight <= 0)
                        {
                            throw new Exception("按件计费和按方计费必须填写总重量！");
                        }
                        if (req.ExpressPackageItemsInput[0].UnitPrice <= 0)
                        {
                            throw new Exception("按件计费和按方计费必须填写单价！");
                        }
                        if (req.ExpressPackageItemsInput[0].Volume <= 0)
                        {
                            throw new Exception("按件计费和按方计费必须填写总体积！");
                        }
                        if (req.ExpressPackageItemsInput[0].PackageCount <= 0)
                        {
                            throw new Exception("按件计费和按方计费必须填写总数量！");
                        }
                        var packageItem = new Mellatec.Api.Domain.Express.ExpressPackageItem()
                        {
                            UniqueId = Guid.NewGuid(),
                            PackageId = express.ExpressId,
                            ItemName = packageName,
                            PackageCount = req.ExpressPackageItemsInput[0].PackageCount.GetValueOrDefault(1),
                            PackageLength = 0,
                            PackageWidth = 0,
                            PackageHeight = 0,
                            Volume = req.ExpressPackageItemsInput[0].Volume,
                            Weight = req.ExpressPackageItemsInput[0].Weight,
                            CostWeight = req.ExpressPackageItemsInput[0].Weight.GetValueOrDefault(),
                            UnitPrice = req.ExpressPackageItemsInput[0].UnitPrice.GetValueOrDefault()
                        };
                        if (packageItem.PackageCount <= 0)
                        {
                            throw new Exception("按件计费和按方计费总数量必须大于零！");
                        }
                        // Stores the per-piece weight: 30 kg over 3 pieces gives 10. The totals
                        // loop multiplies it back to 30.
                        packageItem.Weight = req.ExpressPackageItemsInput[0].Weight / packageItem.PackageCount;//记录单件重量
                        // Weight billing charges volume × unit price; Count billing charges count
                        // × unit price. For example, volume 2.5 at 40 gives 100, and 3 pieces at
                        // 20 gives 60.
                        if (req.BillingMethod == (int)BillingMethod.Weight)
                        {
                            packageItem.ExpressFee = packageItem.Volume.GetValueOrDefault() * packageItem.UnitPrice;
                        }
                        else
                        {
                            packageItem.ExpressFee = packageItem.PackageCount * packageItem.UnitPrice;
                        }
                        list = new List<Mellatec.Api.Domain.Express.ExpressPackageItem>() { packageItem };
                    }
                    else if (req.BillingMethod == (int)BillingMethod.Charter) //包车
                    {
                        // Charter uses the request's FreightAmount as the fee of a single line
                        // with all sizes zero. A billing method matching none of the branches
                        // leaves the list empty, so no package rows or split numbers are written
                        // and freight is zero.
                        if (req.FreightAmount <= 0)
                        {
                            throw new Exception("包车 请填写总运费！");
                        }
                        var packageItem = new Mellatec.Api.Domain.Express.ExpressPackageItem()
                        {
                            UniqueId = Guid.NewGuid(),
                            PackageId = express.ExpressId,
                            ItemName = packageName,
                            PackageCount = 1,
                            PackageLength = 0,
                            PackageWidth = 0,
                            PackageHeight = 0,
                            Weight = 0,
                            CostWeight = 0,
                            UnitPrice = 0,
                            Volume = 0,
                            ExpressFee = req.FreightAmount
                        };
                        list = new List<Mellatec.Api.Domain.Express.ExpressPackageItem>() { packageItem };
                    }
                    // Existing package rows are deleted and re-added rather than updated, so each
                    // confirmation fully replaces the stored breakdown.
                    var packageItems = dc.ExpressPackageItems.Where(p => p.ExpressId == express.ExpressId).ToList();
                    if (packageItems.Count > 0)
                    {
                        foreach (var item in packageItems)
                        {
                            dc.ExpressPackageItems.DeleteObject(item);
                        }
                    }
                    // Weight adds per-piece weight × count, volume and cost weight add once per
                    // line, and count and fee add directly. For example, one line of 3 pieces at
                    // 10 kg each, volume 2.5 and fee 100 gives totals of 30 kg, 2.5, 3 pieces and
                    // 100.
                    foreach (var item in list)
                    {
                        // A non-positive count is raised to 1 before it feeds any total, so every
                        // stored line counts at least one piece.
                        if (item.PackageCount <= 0)
                        {
                            item.PackageCount = 1;
                        }
                        totalWeight += item.Weight.GetValueOrDefault() * item.PackageCount;
                        totalVolume += item.Volume.GetValueOrDefault();
                        totalCostWeight += item.CostWeight;

                        dc.ExpressPackageItems.AddObject(new Mellatec.Data.SqlClient.ExpressPackageItem()
                        {
                            UniqueId = Guid.NewGuid(),
                            ExpressId = express.ExpressId,
                            Weight = item.Weight,
                            Volume = item.Volume,
                            PackageHeight = item.PackageHeight,
                            PackageWidth = item.PackageWidth,
                            PackageLength = item.PackageLength,
                            ItemName = packageName,
                            PackageCount = item.PackageCount,
                            CostWeight = item.CostWeight,
                            ExpressFee = item.ExpressFee,
                            UnitPrice = item.UnitPrice,
                            ItemTypeId = (byte)ExpressItemType.PACKAGE,
                        });
                        totalCount += item.PackageCount;
                        totalOwedAmount += item.ExpressFee;
                    }

                    // Split numbers are rebuilt from totalCount. Exactly one piece reuses
                    // ExpressNo; otherwise pieces are numbered ExpressNo-1 to ExpressNo-N, so "X"
                    // with 3 pieces gives X-1, X-2 and X-3. With totalCount 0 the loop adds none.
                    var oldSplitNos = dc.BusinessExpressSplitNoes.Where(p => p.ExpressId == express.ExpressId).ToList();
                    if (oldSplitNos.Count > 0)
                    {
                        foreach (var item in oldSplitNos)
                        {
                            dc.BusinessExpressSplitNoes.DeleteObject(item);
                        }
                    }
                    var newSplitNos = new List<BusinessExpressSplitNo>();
                    if (totalCount == 1)
                    {
                        var newSplitNo = new BusinessExpressSplitNo()
                        {
                            Id = Guid.NewGuid(),
                            ExpressId = express.ExpressId,
                            SplitNo = express.ExpressNo,
                            Sort = 1
                        };
                        dc.BusinessExpressSplitNoes.AddObject(newSplitNo);
                        newSplitNos.Add(newSplitNo);
                    }
                    else
                    {
                        for (int i = 1; i <= totalCount; i++)
                        {
                            var newSplitNo = new BusinessExpressSplitNo()
                            {
                                Id = Guid.NewGuid(),
                                ExpressId = express.ExpressId,
                                SplitNo = express.ExpressNo + "-" + i,
                                Sort = i
                            };
                            dc.BusinessExpressSplitNoes.AddObject(newSplitNo);
                            newSplitNos.Add(newSplitNo);
                        }
                    }

                    #region 新增收发件人信息

                    // Receiver and its mobile are required. Sender is read without a check, so a
                    // null Sender throws NullReferenceException, which the outer catch logs and
                    // rethrows.
                    if (req.Receiver == null)
                    {
                        throw new MellatecException("收件人信息不允许为空");
                    }
                    if (string.IsNullOrEmpty(req.Receiver.Mobile))
                        throw new MellatecException("收件电话不能为空");

                    // A contact row is added on every call. Unlike package items and split
                    // numbers, existing contact rows for the express are not removed first.
                    var model = new Express2ContactInfoes()
                    {
                        UniqueId = Guid.NewGuid(),
                        ExpressId = express.ExpressId,
                        ReceiverName = req.Receiver.UserName,
                        ReceiverMobile = req.Receiver.Mobile,
                        ReceiverAddress = req.Receiver.Address,
                        ReceiverLatSize = req.Receiver.LatSize,
                        ReceiverLngSize = req.Receiver.LngSize,

                        SendName = req.Sender.UserName,
                        SendMobile = req.Sender.Mobile,
                        SendAddress = req.Sender.Address,
                        SendLatSize = req.Sender.LatSize,
                        SendLngSize = req.Sender.LngSize,
                        AddressLabel = null
                    };
                    dc.Express2ContactInfoes.AddObject(model);

                    #endregion
                    // The loading fee follows the same upsert-or-delete rule under HandlingFee,
                    // with GoodAmount fixed at 0.
                    if (req.LoadingFee != null && req.LoadingFee.Value > 0)
                    {
                        var express2FinanceDetails = dc.PackageItem2FinanceDetails.FirstOrDefault(p => p.FeeItem == (byte)FeeItem.HandlingFee && p.PackageId == express.ExpressId);
                        if (express2FinanceDetails != null)
                        {
                            express2FinanceDetails.GoodAmount = 0;
                            express2FinanceDetails.Credit = req.LoadingFee;
                        }
                        else
                        {
                            service.CreatePackageItem2FinanceDetails(dc, express.ExpressId, express.ExpressNo, (byte)FeeItem.HandlingFee, 0, req.LoadingFee.Value, express.CurrencyCode);
                        }
                    }
                    else
                    {
                        var express2FinanceDetails = dc.PackageItem2FinanceDetails.FirstOrDefault(p => p.FeeItem == (byte)FeeItem.HandlingFee && p.PackageId == express.ExpressId);
                        if (express2FinanceDetails != null)
                        {
                            dc.PackageItem2FinanceDetails.DeleteObject(express2FinanceDetails);
                        }
                    }
                    #region 体积单部分
                    // Volume-sheet pictures of type 5 are replaced wholesale by the request's URL
                    // list, so a null or empty list just removes them.
                    var volumeSheetImages = dc.Express2ImageInfos.Where(x => x.ExpressId == express.ExpressId && x.TypeId == 5).ToList();//体积单照片数据=5
                    if (volumeSheetImages != null && volumeSheetImages.Count > 0)
                    {
                        foreach (var item in volumeSheetImages)
                        {
                            dc.Express2ImageInfos.DeleteObject(item);
                        }
                    }
                    if (req.ExpressPicInput != null && req.ExpressPicInput.Count > 0)
                    {
                        foreach (var item in req.ExpressPicInput)
                        {
                            var volumeSheetImage = new Express2ImageInfos()
                            {
                                UniqueId = Guid.NewGuid(),
                                ExpressId = express.ExpressId,
                                ImageUrl = item,
                                TypeId = (byte)5,
                            };
                            dc.Express2ImageInfos.AddObject(volumeSheetImage);
                        }
                    }
                    #endregion

                    // Freight deduction from COD is allowed only for COD expresses whose net COD
                    // amount exceeds freight plus the transport package fee. The net is rounded up
                    // to cents: 58.33 × (1 − 0.038) = 56.11346, ×100 = 5611.346, ceiling 5612,
                    // giving 56.12. With no fee rate the factor is 0, and a net of 0 cannot exceed
                    // a non-negative total.
                    if (req.IsCodFreightDeduction == true)
                    {
                        decimal netCodAmount = Math.Ceiling((extend.CodAmount.GetValueOrDefault() * (CurrencyCofficient - extend.FeeRate).GetValueOrDefault()) * 100) / 100; //提取COD总金_税费*100后进1，转化为ROUNDUP，再除以100，取2位小数驸，58.22×（1-0.038）
                        if (express.PayTypeId != (byte)PayType.COD || netCodAmount <= totalOwedAmount + transportPackageFee)
                        {
                            throw new MellatecException("不符合条件，不允许设置COD货款抵扣");
                        }
                    }

                    // The flag is stored only after the check above has passed, so a rejected
                    // deduction throws before anything is saved.
                    extend.IsCodFreightDeduction = req.IsCodFreightDeduction;
                    //如果目的仓有改变，那么运费和目的仓也相应改变
                    express.TargetWarehouseId = req.TargetWarehouseId.GetValueOrDefault();
                    // Volume, weight and freight on the express are overwritten with the totals of
                    // the rebuilt lines, so they match the stored package rows.
                    express.Volume = totalVolume;
                    express.Weight = totalWeight;
                    express.FreightAmount = totalOwedAmount;
                    express.IsNeedSettment = false;
                    // Storage-sourced expresses book freight under
                    // ComprehensiveTransportationPackage and all others under Freight. The same
                    // upsert-or-delete rule applies, and a positive amount is added to the message
                    // dictionary.
                    var feeItemId = (byte)FeeItem.Freight;
                    if (express.ExpressSourceId == (byte)ExpressSource.Storage)//umax转运快递
                    {
                        feeItemId = (byte)FeeItem.ComprehensiveTransportationPackage;
                    }
                    if (express.FreightAmount > 0)
                    {
                        var express2FinanceDetails = dc.PackageItem2FinanceDetails.FirstOrDefault(p => p.FeeItem == feeItemId && p.PackageId == express.ExpressId);
                        if (express2FinanceDetails != null)
                        {
                            express2FinanceDetails.GoodAmount = 0;
                            express2FinanceDetails.Credit = express.FreightAmount;
                        }
                        else
                        {
                            service.CreatePackageItem2FinanceDetails(dc, express.ExpressId, express.ExpressNo, feeItemId, 0, express.FreightAmount.Value, express.CurrencyCode);
                        }
                        feeDictionary.Add((byte)PelbeRexNoticeOfPatmentMiscEumns.TotalFreighToalAmount, express.FreightAmount.Value);
                    }
                    else
                    {
                        var express2FinanceDetails = dc.PackageItem2FinanceDetails.FirstOrDefault(p => p.FeeItem == feeItemId && p.PackageId == express.ExpressId);
                        if (express2FinanceDetails != null)
                        {
                            dc.PackageItem2FinanceDetails.DeleteObject(express2FinanceDetails);
                        }
                    }

                    // One trace row is added per call with the resulting status. A WaitEstate
                    // trace has its target warehouse cleared; any status other than WaitEstate or
                    // WaitConfirm is traced as WaitShipments.
                    var trace = new ExpressOperationTrace()
                    {
                        UniqueId = Guid.NewGuid(),
                        ExpressId = express.ExpressId,
                        WarehouseId = express.WarehouseId,
                        OperationName = userName,
                        OperationOn = DateTime.Now,
                        TargetWarehouseId = express.TargetWarehouseId,
                    };
                    if (express.ExpressStatuId == (byte)ExpressStatus.WaitEstate)
                    {
                        trace.ExpressStatuId = (byte)ExpressStatus.WaitEstate;
                        trace.TargetWarehouseId = null;
                    }
                    else if (express.ExpressStatuId == (byte)ExpressStatus.WaitConfirm)
                    {
                        trace.ExpressStatuId = (byte)ExpressStatus.WaitConfirm;
                    }
                    else
                    {
                        trace.ExpressStatuId = (byte)ExpressStatus.WaitShipments;
                    }
                    dc.ExpressOperationTraces.AddObject(trace);
                    // Everything above is saved in this one call. Zero affected rows is not an
                    // exception: the request is logged as JSON and a NullResponse with ErrCode
                    // "403" is returned.
                    if (dc.SaveChanges() > 0)
                    {
                        // Flash-delivery expresses get a quote message on the
                        // Loda.DeliverOrder.Exchange direct exchange. The routing key ends in the
                        // RabbitMQDefaultBatch setting or a fixed fallback. Publish failures are
                        // only logged, so the saved pickup stands.
                        if (express.SourceId == (byte)ExpressSourceType.FlashDelivery)
                        {
                            var routingKeySuffix = ConfigurationManager.AppSettings["RabbitMQDefaultBatch"] ?? "250519";
                            var producer = new RabbitProducerBuilder()
                                .SetExchange("Loda.DeliverOrder.Exchange", "direct")
                                .SetRoutingKey($"DeliverOrder.UpdateOrderOfPaymentStatus{routingKeySuffix}")
                                .Build();
                            try
                            {
                                // PrintCode drops the first two characters of the customer code:
                                // "AB1234" gives "1234", and a code of two characters or fewer
                                // gives an empty string. A null packageName makes the product
                                // dictionary initializer throw, which this try logs as a queue
                                // failure.
                                var etoValue = new FlashDeliveryStatusNodeEto()
                                {
                                    FlashDeliveryNO = express.ExpressNo,
                                    StatusNodeType = (int)FlashDeliveryStatus.Quote,
                                    CreatedOn = System.DateTime.Now,
                                    StatusNodeValue = new FlashDeliveryStatusNodeValueObjectEto()
                                    {
                                        ValueString = express.FreightAmount.ToString(),
                                        PrintCode = customer.CustomerCode.Length > 2 ? customer.CustomerCode.Substring(2) : string.Empty,
                                        TotalWeight = express.Weight,
                                        FeeItemDic = feeDictionary,
                                        ProductInfoItemDic = new Dictionary<string, int>()
                                        {
                                            { packageName, totalCount }
                                        }
                                    }
                                };
                                producer.PublishMessage(JsonConvert.SerializeObject(etoValue));
                                Instance.Info($"闪送单：{etoValue.FlashDeliveryNO}，后台仓库揽件报价推送消息进入队列");
                            }
                            catch (Exception e)
                            {
                                Instance.Info($"推送消息队列失败,原因：{e.Message}");
                            }

                            // A zero-freight flash-delivery express with no other positive fee
                            // rows, Tariff and CODFee excluded, is marked paid by "sys" and moved
                            // to WaitSendOut. It is saved a second time and a payment message
                            // follows. That publish is outside the try, so a failure there reaches
                            // the outer catch after both saves are done.
                            if (express.FreightAmount == 0)
                            {
                                var finance = dc.PackageItem2FinanceDetails
                                    .Where(p => p.PackageId == express.ExpressId && p.FeeItem != (byte)FeeItem.Tariff && p.FeeItem != (byte)FeeItem.CODFee && p.Credit > 0)
                                    .ToList();
                                if (finance.Count == 0)
                                {
                                    express.ExpressStatuId = (byte)ExpressStatus.WaitSendOut;
                                    express.PayOn = DateTime.Now;
                                    express.PayByName = "sys";
                                    dc.SaveChanges();
                                    var paymentEtoValue = new FlashDeliveryStatusNodeEto()
                                    {
                                        FlashDeliveryNO = express.ExpressNo,
                                        StatusNodeType = (int)FlashDeliveryStatus.Payment,
                                        CreatedOn = System.DateTime.Now,
                                        StatusNodeValue = new FlashDeliveryStatusNodeValueObjectEto()
                                        {
                                            ValueString = express.PayOn.ToString()
                                        }
                                    };
                                    producer.PublishMessage(JsonConvert.SerializeObject(paymentEtoValue));
                                    Instance.Info($"闪送订单({express.ExpressNo})已执行无需支付的金额操作！");
                                }
                            }
                        }
                        if (express.SourceId == (byte)ExpressSourceType.Mall)
                        {
                            try
                            {
                                // Mall-sourced expresses set charge state 1 in the separate
                                // charge-state database. Any exception there is swallowed, and the
                                // pickup still reports success.
                                DB.ExecuteNonQueryWithStoreProcedure("dbo.OperChargeStateForPackageAndOrder", ChargeStateDataBase
                                    , new SqlParameter("@ExpressNo", express.ExpressNo)
                                    , new SqlParameter("@StateId", 1)
                                    , new SqlParameter("@OperUserId", userId)
                                    , new SqlParameter("@OperUserName", userName));
                            }
                            catch
                            {

                            }
                        }
                        Instance.Info($"本土揽件成功：{req.ExpressId}");
                        // Success returns ErrCode "200" with Message; the no-save path below fills
                        // ErrMsg instead.
                        return new NullResponse()
                        {
                            ErrCode = "200",
                            Message = "揽件成功"
                        };
                    }
                    else
                    {
                        var data = NewtonsoftJsonHelper.ObjectToJSON(req);
                        Instance.Warn($"本土揽件异常：未保存任何数据-{data}");
                        return new NullResponse()
                        {
                            ErrCode = "403",
                            ErrMsg = "未保存任何数据，请重试！"
                        };
                    }
                }
            }
            catch (MellatecException mellatec)
            {
                // Both catches log at error level and rethrow, so callers receive the exception
                // itself, not a NullResponse.
                Instance.Error($"本土揽件异常：{mellatec.Message}", mellatec);
                throw mellatec;
            }
            catch (Exception ex)
            {
                Instance.Error($"本土揽件异常：{ex.Message}", ex);
                throw ex;
            }
        }


        /// <summary>
        /// 创建本土揽件快递单
        /// </summary>
        /// <param name="req"></param>
        /// <param name="userName"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public MellatecResponse OperLocalExpressOrder(ExpressCofirmRequest req, string userName, long userId)
        {
            // Creates a new pickup express for a customer code and then does the same fee,
            // package, split-number, contact, picture and messaging steps as
            // OperLocalBusinessExpress. ExpressSourceId is fixed to Storage, so the goods fee
            // always uses the WCBUMAXRKCK source and freight is always booked as
            // ComprehensiveTransportationPackage. Validation errors throw before SaveChanges, so a
            // rejected request leaves no rows.
            const int CurrencyCofficient = 1;
            try
            {
                var service = new ExpressService();
                using (var dc = new ErpEntities())
                {
                    // The customer is found by code. WarehouseId must be supplied because it feeds
                    // both the generated express number and the express row.
                    var customer = dc.Customers.FirstOrDefault(p => p.CustomerCode == req.CustomerCode);
                    if (customer == null)
                    {
                        throw new MellatecException("未找到客户信息");
                    }
                    if (req.WarehouseId == null)
                    {
                        throw new MellatecException("揽件仓不允许为空");
                    }

                    Dictionary<byte, decimal> feeDictionary = new Dictionary<byte, decimal>();
                    // The express number comes from PublicMethod.GetExpressPackageOrderNo for the
                    // warehouse. TargetWarehouseId falls back to 0 and ExpressTranTypeId to 1 when
                    // the request omits them.
                    var express = new BusinessExpress()
                    {
                        ExpressId = Guid.NewGuid(),
                        CustomerId = customer.CustomerId,
                        CustomerName = customer.CustomerName,
                        ExpressNo = PublicMethod.GetExpressPackageOrderNo(req.WarehouseId.Value, "CN"),//快递单号生成
                        ExpressModeId = req.ExpressModeId,
                        ExpressTranTypeId = req.ExpressTranTypeId.GetValueOrDefault(1),
                        WarehouseId = req.WarehouseId.Value,
                        TargetWarehouseId = req.TargetWarehouseId.GetValueOrDefault(),
                        ExpressTypeId = req.ExpressTypeId,
                        PayTypeId = req.PayTypeId,
                        CurrencyCode = req.CurrencyCode,
                        Remark = req.Remark,
                        CustomerRemark = req.CustomerRemark,
                        ExpressStatuId = (byte)ExpressStatus.WaitEstate,
                        SourceId = 1,
                        ExpressSourceId = (byte)ExpressSource.Storage,
                        CreatedOn = DateTime.Now,
                        CreatedByName = userName,
                        CreatedById = userId
                    };
                    // Status precedence: WaitEstate by default, WaitSendOut when PayTypeId is 5 or
                    // freight deduction is requested, and WaitConfirm whenever machine check is 1,
                    // which wins because it is applied last.
                    if (express.PayTypeId == 5 || req.IsCodFreightDeduction == true)
                        express.ExpressStatuId = (byte)ExpressStatus.WaitSendOut;
                    if (req.IsMachineCheck == 1)
                        express.ExpressStatuId = (byte)ExpressStatus.WaitConfirm;
                    // An empty request currency falls back to the customer's default. This happens
                    // before any fee is computed, so every fee row below uses the resolved
                    // currency.
                    if (string.IsNullOrEmpty(express.CurrencyCode))
                    {
                        express.CurrencyCode = customer.DefaultCurrencyCode;
                    }
                    dc.BusinessExpresses.AddObject(express);

                    decimal transportPackageFee = 0;
                    // Same goods-value rule as the confirmation method, but the fee is computed in
                    // the express currency resolved above rather than the raw request currency.
                    if (req.GoodAmount > 0)
                    {
                        express.GoodAmount = req.GoodAmount;

                        byte sourceId = PelbeRexNoticeOfPatmentSourceEumns.WCBRBRKH.Value;

                        if (express.ExpressSourceId == (byte)ExpressSource.Storage)
                        {
                            sourceId = PelbeRexNoticeOfPatmentSourceEumns.WCBUMAXRKCK.Value;
                        }
                        else if (express.ExpressSourceId == (byte)ExpressSource.ReturnExpress)
                        {
                            sourceId = PelbeRexNoticeOfPatmentSourceEumns.WCBRBRKZT.Value;
                        }

                        transportPackageFee = service.GetTransportPackageFeeAmount(dc, sourceId, express.GoodAmount.Value, express.CurrencyCode);
                        // The express id was generated just above, so in practice these lookups
                        // find no stored row and the create branch is taken. The same holds for
                        // the CODFee, HandlingFee, freight, package-item, split-number and image
                        // lookups further down.
                        var express2FinanceDetails = dc.PackageItem2FinanceDetails.FirstOrDefault(p => p.FeeItem == (byte)FeeItem.Tariff && p.PackageId == express.ExpressId);
                        if (express2FinanceDetails != null)
                        {
                            express2FinanceDetails.GoodAmount = express.GoodAmount;
                            express2FinanceDetails.Credit = transportPackageFee;
                        }
                        else
                        {
                            service.CreatePackageItem2FinanceDetails(dc, express.ExpressId, express.ExpressNo, (byte)FeeItem.Tariff, express.GoodAmount, transportPackageFee, express.CurrencyCode);
                        }
                        feeDictionary.Add((byte)PelbeRexNoticeOfPatmentMiscEumns.TotalTransporationAmount, transportPackageFee);
                    }
                    else
                    {
                        express.GoodAmount = null;

                        var express2FinanceDetails = dc.PackageItem2FinanceDetails.FirstOrDefault(p => p.FeeItem == (byte)FeeItem.Tariff && p.PackageId == express.ExpressId);
                        if (express2FinanceDetails != null)
                        {
                            dc.PackageItem2FinanceDetails.DeleteObject(express2FinanceDetails);
                        }
                    }

                    var customerFeeRate = dc.CustomerCodServices.Where(x => x.CustomerId == express.CustomerId).Select(x => x.FeeRate).FirstOrDefault();
                    // The extension row is always new here and gets only creation stamps.
                    // IsDeliverGoods and FeeRate follow the same rules as in
                    // OperLocalBusinessExpress.
                    var extend = new BusinessExpressExtend()
                    {
                        UniqueId = Guid.NewGuid(),
                        ExpressId = express.ExpressId,
                        TranToolId = req.TranToolId,
                        PickupMethodId = req.PickupMethodId,
                        IsDeliverGoods = req.IsDeliverGoods ?? req.PickupMethodId == (byte)EnumPickupMethod.Destination,
                        BillingMethod = req.BillingMethod,
                        LicensePlate = req.LicensePlate,
                        Destination = req.Destination,
                        IsMachineCheck = req.IsMachineCheck,
                        FeeRate = customerFeeRate
                    };
                    if (req.CodAmount != null && req.CodAmount > 0)
                    {
                        extend.CodAmount = AmountCurrencyConvert.UnitPrice(req.CodAmount.Value, express.CurrencyCode);
                        extend.CodCurrencyCode = customer.DefaultCurrencyCode;
                    }
                    else
                    {
                        extend.CodAmount = null;
                        extend.CodCurrencyCode = null;
                    }
                    extend.CreatedOn = DateTime.Now;
                    extend.CreatedByName = userName;
                    dc.BusinessExpressExtends.AddObject(extend);

                    // Only a positive converted COD amount adds the CODFee row and the CODAmount
                    // entry in the message dictionary.
                    if (extend.CodAmount != null && extend.CodAmount.Value > 0)
                    {
                        var express2FinanceDetails = dc.PackageItem2FinanceDetails.FirstOrDefault(p => p.FeeItem == (byte)FeeItem.CODFee && p.PackageId == express.ExpressId);
                        if (express2FinanceDetails != null)
                        {
                            express2FinanceDetails.GoodAmount = extend.CodAmount;
                            express2FinanceDetails.Credit = extend.CodAmount;
                        }
                        else
                        {
                            service.CreatePackageItem2FinanceDetails(dc, express.ExpressId, express.ExpressNo, (byte)FeeItem.CODFee, express.GoodAmount, extend.CodAmount.Value, express.CurrencyCode);
                        }
                        feeDictionary.Add((byte)PelbeRexNoticeOfPatmentMiscEumns.CODAmount, extend.CodAmount.Value);
                    }
                    else
                    {
                        var express2FinanceDetails = dc.PackageItem2FinanceDetails.FirstOrDefault(p => p.FeeItem == (byte)FeeItem.CODFee && p.PackageId == express.ExpressId);
                        if (express2FinanceDetails != null)
                        {
                            dc.PackageItem2FinanceDetails.DeleteObject(express2FinanceDetails);
                        }
                    }

                    decimal totalVolume = 0;
                    decimal totalWeight = 0;
                    decimal totalCostWeight = 0;
                    int totalCount = 0;
                    decimal totalOwedAmount = 0;
                    string packageName = dc.Base_Dictionary.FirstOrDefault(p => p.Type == 154 && p.Value == express.ExpressTypeId)?.CnName;
                    List<Mellatec.Api.Domain.Express.ExpressPackageItem> list = new List<Mellatec.Api.Domain.Express.ExpressPackageItem>();
                    // Same placeholder substitution as the confirmation method, so a
                    // machine-checked request with Weight or Count billing throws the
                    // missing-weight error.
                    if (req.IsMachineCheck == 1 || req.ExpressPackageItemsInput == null || req.ExpressPackageItemsInput.Count <= 0)
                    {
                        //自己算税的时候默认有一个包裹
                        req.ExpressPackageItemsInput = new List<Mellatec.Api.Domain.LocalExpress.ExpressPackageItemsInput>()
                        {
                            new Mellatec.Api.Domain.LocalExpress.ExpressPackageItemsInput()
                            {
                                PackageCount = 1,
                                PackageLength = 0,
                                PackageWidth = 0,
                                PackageHeight = 0,
                                Volume= 0,
                                Weight= 0,
                                UnitPrice = 0,
                            }
                        };
                    }

                    // Volume, Weight and Count follow the confirmation method's rules. Here any
                    // other billing method is treated as charter and needs a positive
                    // FreightAmount, so an unknown value throws instead of producing an empty
                    // list.
                    if (req.BillingMethod == (int)BillingMethod.Volume)//按照体积计价
                    {
                        list = req.ExpressPackageItemsInput.Select(x => new Mellatec.Api.Domain.Express.ExpressPackageItem()
                        {
                            UniqueId = Guid.NewGuid(),
                            PackageId = express.ExpressId,
                            ItemName = packageName,
                            PackageCount = x.PackageCount.GetValueOrDefault(1),
                            PackageLength = x.PackageLength,
                            PackageWidth = x.PackageWidth,
                            PackageHeight = x.PackageHeight,
                            Weight = x.Weight,
                            Volume = x.Volume,
                            UnitPrice = x.UnitPrice.GetValueOrDefault()
                        }).ToList();
                        list = service.CalculateExpressFee(string.Empty, customer.CustomerCode, list, req.BillingMethod);//算税
                    }
                    else
                    {
                        Mellatec.Api.Domain.Express.ExpressPackageItem packageItem;
                        if (req.BillingMethod == (int)BillingMethod.Weight || req.BillingMethod == (int)BillingMethod.Count)//按照重量计费、按照数量计费
                        {
                            if (req.ExpressPackageItemsInput[0].Weight <= 0)
                            {
                                throw new Exception("按件计费和按方计费必须填写总重量！");
                            }
                            if (req.ExpressPackageItemsInput[0].UnitPrice <= 0)
                            {
                                throw new Exception("按件计费和按方计费必须填写单价！");
                            }
                            if (req.ExpressPackageItemsInput[0].Volume <= 0)
                            {
                                throw new Exception("按件计费和按方计费必须填写总体积！");
                            }
                            if (req.ExpressPackageItemsInput[0].PackageCount <= 0)
                            {
                                throw new Exception("按件计费和按方计费必须填写总数量！");
                            }
                            packageItem = new Mellatec.Api.Domain.Express.ExpressPackageItem()
                            {
                                UniqueId = Guid.NewGuid(),
                                PackageId = express.ExpressId,
                                ItemName = packageName,
                                PackageCount = req.ExpressPackageItemsInput[0].PackageCount.GetValueOrDefault(1),
                                PackageLength = 0,
                                PackageWidth = 0,
                                PackageHeight = 0,
                                Volume = req.ExpressPackageItemsInput[0].Volume,
                                Weight = req.ExpressPackageItemsInput[0].Weight,
                                CostWeight = req.ExpressPackageItemsInput[0].Weight.GetValueOrDefault(),
                                UnitPrice = req.ExpressPackageItemsInput[0].UnitPrice.GetValueOrDefault()
                            };
                            if (packageItem.PackageCount <= 0)
                            {
                                throw new Exception("按件计费和按方计费总数量必须大于零！");
                            }
                            // Per-piece weight: 30 kg over 3 pieces is stored as 10, and the
                            // totals loop multiplies it back.
                            packageItem.Weight = req.ExpressPackageItemsInput[0].Weight / packageItem.PackageCount;//记录单件重量
                            if (req.BillingMethod == (int)BillingMethod.Weight)
                            {
                                packageItem.ExpressFee = packageItem.Volume.GetValueOrDefault() * packageItem.UnitPrice;
                            }
                            else
                            {
                                packageItem.ExpressFee = packageItem.PackageCount * packageItem.UnitPrice;
                            }
                        }
                        else //包车
                        {
                            if (req.FreightAmount <= 0)
                            {
                                throw new Exception("包车 请填写总运费！");
                            }
                            // The in-memory line gets a fixed name, but the stored row below uses
                            // packageName like every other line.
                            packageItem = new Mellatec.Api.Domain.Express.ExpressPackageItem()
                            {
                                UniqueId = Guid.NewGuid(),
                                PackageId = express.ExpressId,
                                ItemName = "包裹",
                                PackageCount = 1,
                                PackageLength = 0,
                                PackageWidth = 0,
                                PackageHeight = 0,
                                Weight = 0,
                                CostWeight = 0,
                                UnitPrice = 0,
                                Volume = 0,
                                ExpressFee = req.FreightAmount
                            };
                        }
                        list = new List<Mellatec.Api.Domain.Express.ExpressPackageItem>() { packageItem };
                    }
                    var packageItems = dc.ExpressPackageItems.Where(p => p.ExpressId == express.ExpressId).ToList();
                    if (packageItems.Count > 0)
                    {
                        foreach (var item in packageItems)
                        {
                            dc.ExpressPackageItems.DeleteObject(item);
                        }
                    }
                    // Totals are built as in the confirmation method: per-piece weight × count,
                    // volume and cost weight once per line, and fees summed per line.
                    foreach (var item in list)
                    {
                        if (item.PackageCount <= 0)
                        {
                            item.PackageCount = 1;
                        }
                        totalWeight += item.Weight.GetValueOrDefault() * item.PackageCount;
                        totalVolume += item.Volume.GetValueOrDefault();
                        totalCostWeight += item.CostWeight;
                        totalOwedAmount += item.ExpressFee;

                        dc.ExpressPackageItems.AddObject(new Mellatec.Data.SqlClient.ExpressPackageItem()
                        {
                            UniqueId = Guid.NewGuid(),
                            ExpressId = express.ExpressId,
                            Weight = item.Weight,
                            Volume = item.Volume,
                            PackageHeight = item.PackageHeight,
                            PackageWidth = item.PackageWidth,
                            PackageLength = item.PackageLength,
                            ItemName = packageName,
                            PackageCount = item.PackageCount,
                            CostWeight = item.CostWeight,
                            ExpressFee = item.ExpressFee,
                            UnitPrice = item.UnitPrice,
                            ItemTypeId = (byte)ExpressItemType.PACKAGE,
                        });
                        totalCount += item.PackageCount;
                    }

                    var oldSplitNos = dc.BusinessExpressSplitNoes.Where(p => p.ExpressId == express.ExpressId).ToList();
                    if (oldSplitNos.Count > 0)
                    {
                        foreach (var item in oldSplitNos)
                        {
                            dc.BusinessExpressSplitNoes.DeleteObject(item);
                        }
                    }
                    var newSplitNos = new List<BusinessExpressSplitNo>();
                    // Same numbering: one piece keeps ExpressNo, and N pieces get ExpressNo-1 to
                    // ExpressNo-N.
                    if (totalCount == 1)
                    {
                        var newSplitNo = new BusinessExpressSplitNo()
                        {
                            Id = Guid.NewGuid(),
                            ExpressId = express.ExpressId,
                            SplitNo = express.ExpressNo,
                            Sort = 1
                        };
                        dc.BusinessExpressSplitNoes.AddObject(newSplitNo);
                        newSplitNos.Add(newSplitNo);
                    }
                    else
                    {
                        for (int i = 1; i <= totalCount; i++)
                        {
                            var newSplitNo = new BusinessExpressSplitNo()
                            {
                                Id = Guid.NewGuid(),
                                ExpressId = express.ExpressId,
                                SplitNo = express.ExpressNo + "-" + i,
                                Sort = i
                            };
                            dc.BusinessExpressSplitNoes.AddObject(newSplitNo);
                            newSplitNos.Add(newSplitNo);
                        }
                    }

                    #region 新增收发件人信息

                    // Receiver and its mobile are required. Sender is dereferenced without a
                    // check, as in the confirmation method.
                    if (req.Receiver == null)
                    {
                        throw new MellatecException("收件人信息不允许为空");
                    }
                    if (string.IsNullOrEmpty(req.Receiver.Mobile))
                        throw new MellatecException("收件电话不能为空");

                    var model = new Express2ContactInfoes()
                    {
                        UniqueId = Guid.NewGuid(),
                        ExpressId = express.ExpressId,
                        ReceiverName = req.Receiver.UserName,
                        ReceiverMobile = req.Receiver.Mobile,
                        ReceiverAddress = req.Receiver.Address,
                        ReceiverLatSize = req.Receiver.LatSize,
                        ReceiverLngSize = req.Receiver.LngSize,

                        SendName = req.Sender.UserName,
                        SendMobile = req.Sender.Mobile,
                        SendAddress = req.Sender.Address,
                        SendLatSize = req.Sender.LatSize,
                        SendLngSize = req.Sender.LngSize,
                        AddressLabel = null
                    };
                    dc.Express2ContactInfoes.AddObject(model);

                    #endregion
                    // Loading fee under HandlingFee, using the same upsert-or-delete rule.
                    if (req.LoadingFee != null && req.LoadingFee.Value > 0)
                    {
                        var express2FinanceDetails = dc.PackageItem2FinanceDetails.FirstOrDefault(p => p.FeeItem == (byte)FeeItem.HandlingFee && p.PackageId == express.ExpressId);
                        if (express2FinanceDetails != null)
                        {
                            express2FinanceDetails.GoodAmount = 0;
                            express2FinanceDetails.Credit = req.LoadingFee;
                        }
                        else
                        {
                            service.CreatePackageItem2FinanceDetails(dc, express.ExpressId, express.ExpressNo, (byte)FeeItem.HandlingFee, 0, req.LoadingFee.Value, express.CurrencyCode);
                        }
                    }
                    else
                    {
                        var express2FinanceDetails = dc.PackageItem2FinanceDetails.FirstOrDefault(p => p.FeeItem == (byte)FeeItem.HandlingFee && p.PackageId == express.ExpressId);
                        if (express2FinanceDetails != null)
                        {
                            dc.PackageItem2FinanceDetails.DeleteObject(express2FinanceDetails);
                        }
                    }
                    #region 体积单部分
                    // Volume-sheet pictures of type 5 come only from the request's URL list.
                    var volumeSheetImages = dc.Express2ImageInfos.Where(x => x.ExpressId == express.ExpressId && x.TypeId == 5).ToList();//体积单照片数据=5
                    if (volumeSheetImages != null && volumeSheetImages.Count > 0)
                    {
                        foreach (var item in volumeSheetImages)
                        {
                            dc.Express2ImageInfos.DeleteObject(item);
                        }
                    }
                    if (req.ExpressPicInput != null && req.ExpressPicInput.Count > 0)
                    {
                        foreach (var item in req.ExpressPicInput)
                        {
                            var volumeSheetImage = new Express2ImageInfos()
                            {
                                UniqueId = Guid.NewGuid(),
                                ExpressId = express.ExpressId,
                                ImageUrl = item,
                                TypeId = (byte)5,
                            };
                            dc.Express2ImageInfos.AddObject(volumeSheetImage);
                        }
                    }
                    #endregion

                    // Same COD deduction rule as the confirmation method. The flag has already set
                    // WaitSendOut above, but a rejection here throws before that status is saved.
                    if (req.IsCodFreightDeduction == true)
                    {
                        decimal netCodAmount = Math.Ceiling((extend.CodAmount.GetValueOrDefault() * (CurrencyCofficient - extend.FeeRate).GetValueOrDefault()) * 100) / 100;
                        if (express.PayTypeId != (byte)PayType.COD || netCodAmount <= totalOwedAmount + transportPackageFee)
                        {
                            throw new MellatecException("不符合条件，不允许设置COD货款抵扣");
                        }
                    }

                    extend.IsCodFreightDeduction = req.IsCodFreightDeduction;
                    express.TargetWarehouseId = req.TargetWarehouseId.GetValueOrDefault();
                    express.Volume = totalVolume;
                    express.Weight = totalWeight;
                    express.FreightAmount = totalOwedAmount;
                    express.IsNeedSettment = false;
                    // Always ComprehensiveTransportationPackage here, because ExpressSourceId was
                    // fixed to Storage when the express was built.
                    var feeItemId = (byte)FeeItem.Freight;
                    if (express.ExpressSourceId == (byte)ExpressSource.Storage)//umax转运快递
                    {
                        feeItemId = (byte)FeeItem.ComprehensiveTransportationPackage;
                    }
                    if (express.FreightAmount > 0)
                    {
                        var express2FinanceDetails = dc.PackageItem2FinanceDetails.FirstOrDefault(p => p.FeeItem == feeItemId && p.PackageId == express.ExpressId);
                        if (express2FinanceDetails != null)
                        {
                            express2FinanceDetails.GoodAmount = 0;
                            express2FinanceDetails.Credit = express.FreightAmount;
                        }
                        else
                        {
                            service.CreatePackageItem2FinanceDetails(dc, express.ExpressId, express.ExpressNo, feeItemId, 0, express.FreightAmount.Value, express.CurrencyCode);
                        }
                        feeDictionary.Add((byte)PelbeRexNoticeOfPatmentMiscEumns.TotalFreighToalAmount, express.FreightAmount.Value);
                    }
                    else
                    {
                        var express2FinanceDetails = dc.PackageItem2FinanceDetails.FirstOrDefault(p => p.FeeItem == feeItemId && p.PackageId == express.ExpressId);
                        if (express2FinanceDetails != null)
                        {
                            dc.PackageItem2FinanceDetails.DeleteObject(express2FinanceDetails);
                        }
                    }

                    var trace = new ExpressOperationTrace()
                    {
                        UniqueId = Guid.NewGuid(),
                        ExpressId = express.ExpressId,
                        WarehouseId = express.WarehouseId,
                        OperationName = userName,
                        OperationOn = DateTime.Now,
                        TargetWarehouseId = express.TargetWarehouseId,
                    };
                    // A WaitSendOut status, from PayTypeId 5 or freight deduction, falls to the
                    // last branch and is traced as WaitShipments.
                    if (express.ExpressStatuId == (byte)ExpressStatus.WaitEstate)
                    {
                        trace.ExpressStatuId = (byte)ExpressStatus.WaitEstate;
                        trace.TargetWarehouseId = null;
                    }
                    else if (express.ExpressStatuId == (byte)ExpressStatus.WaitConfirm)
                    {
                        trace.ExpressStatuId = (byte)ExpressStatus.WaitConfirm;
                    }
                    else
                    {
                        trace.ExpressStatuId = (byte)ExpressStatus.WaitShipments;
                    }
                    dc.ExpressOperationTraces.AddObject(trace);
                    // One save covers the new express and all related rows. Zero affected rows
                    // returns the 403 NullResponse instead of throwing.
                    if (dc.SaveChanges() > 0)
                    {
                        if (express.SourceId == (byte)ExpressSourceType.FlashDelivery)
                        {
                            var routingKeySuffix = ConfigurationManager.AppSettings["RabbitMQDefaultBatch"] ?? "250519";
                            var producer = new RabbitProducerBuilder()
                                .SetExchange("Loda.DeliverOrder.Exchange", "direct")
                                .SetRoutingKey($"DeliverOrder.UpdateOrderOfPaymentStatus{routingKeySuffix}")
                                .Build();
                            try
                            {
                                // Quote message with the same contents and the same failure
                                // handling as in the confirmation method, including the PrintCode
                                // trimming.
                                var etoValue = new FlashDeliveryStatusNodeEto()
                                {
                                    FlashDeliveryNO = express.ExpressNo,
                                    StatusNodeType = (int)FlashDeliveryStatus.Quote,
                                    CreatedOn = System.DateTime.Now,
                                    StatusNodeValue = new FlashDeliveryStatusNodeValueObjectEto()
                                    {
                                        ValueString = express.FreightAmount.ToString(),
                                        PrintCode = customer.CustomerCode.Length > 2 ? customer.CustomerCode.Substring(2) : string.Empty,
                                        TotalWeight = express.Weight,
                                        FeeItemDic = feeDictionary,
                                        ProductInfoItemDic = new Dictionary<string, int>()
                                        {
                                            { packageName, totalCount }
                                        }
                                    }
                                };
                                producer.PublishMessage(JsonConvert.SerializeObject(etoValue));
                                Instance.Info($"闪送单：{etoValue.FlashDeliveryNO}，后台仓库揽件报价推送消息进入队列");
                            }
                            catch (Exception e)
                            {
                                Instance.Info($"推送消息队列失败,原因：{e.Message}");
                            }

                            // The zero-freight auto-payment here excludes CODFee and
                            // ComprehensiveTransportationPackage rows instead of Tariff and
                            // CODFee. A positive goods-value Tariff row therefore blocks it.
                            if (express.FreightAmount == 0)
                            {
                                var finance = dc.PackageItem2FinanceDetails
                                    .Where(p => p.PackageId == express.ExpressId && p.FeeItem != (byte)FeeItem.CODFee && p.FeeItem != (byte)FeeItem.ComprehensiveTransportationPackage && p.Credit > 0)
                                    .ToList();
                                if (finance.Count == 0)
                                {
                                    express.ExpressStatuId = (byte)ExpressStatus.WaitSendOut;
                                    express.PayOn = DateTime.Now;
                                    express.PayByName = "sys";
                                    dc.SaveChanges();
                                    var paymentEtoValue = new FlashDeliveryStatusNodeEto()
                                    {
                                        FlashDeliveryNO = express.ExpressNo,
                                        StatusNodeType = (int)FlashDeliveryStatus.Payment,
                                        CreatedOn = System.DateTime.Now,
                                        StatusNodeValue = new FlashDeliveryStatusNodeValueObjectEto()
                                        {
                                            ValueString = express.PayOn.ToString()
                                        }
                                    };
                                    producer.PublishMessage(JsonConvert.SerializeObject(paymentEtoValue));
                                    Instance.Info($"闪送订单({express.ExpressNo})已执行无需支付的金额操作！");
                                }
                            }
                        }
                        if (express.SourceId == (byte)ExpressSourceType.Mall)
                        {
                            try
                            {
                                // Mall source sets charge state 1 and swallows any error, as in
                                // the confirmation method.
                                DB.ExecuteNonQueryWithStoreProcedure("dbo.OperChargeStateForPackageAndOrder", ChargeStateDataBase
                                    , new SqlParameter("@ExpressNo", express.ExpressNo)
                                    , new SqlParameter("@StateId", 1)
                                    , new SqlParameter("@OperUserId", userId)
                                    , new SqlParameter("@OperUserName", userName));
                            }
                            catch
                            {

                            }
                        }
                        Instance.Info($"本土揽件成功：{req.ExpressId}");
                        return new NullResponse()
                        {
                            ErrCode = "200",
                            Message = "揽件成功"
                        };
                    }
                    else
                    {
                        var data = NewtonsoftJsonHelper.ObjectToJSON(req);
                        Instance.Warn($"本土揽件异常：未保存任何数据-{data}");
                        return new NullResponse()
                        {
                            ErrCode = "403",
                            ErrMsg = "未保存任何数据，请重试！"
                        };
                    }
                }
            }
            catch (MellatecException mellatec)
            {
                Instance.Error($"本土揽件异常：{mellatec.Message}", mellatec);
                // throw; rethrows with the original stack trace, after the message has been
                // logged.
                throw;
            }
            catch (Exception ex)
            {
                Instance.Error($"本土揽件异常：{ex.Message}", ex);
                throw;
            }
        }

        /// <summary>
        /// 计算揽件订单运费
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public GetLocalExpressPriceResponse GetLocalExpressFreightAmount(GetLocalExpressPriceRequest req)
        {

            // Computes a freight quote without an express record, using the pickup methods'
            // billing rules but reading PackageItem values without defaults. Charter and any other
            // billing method outside Volume, Weight and Count throw.
            var service = new ExpressService();
            List<Mellatec.Api.Domain.Express.ExpressPackageItem> list = new List<Mellatec.Api.Domain.Express.ExpressPackageItem>();
            if (req.BillingMethod == (int)BillingMethod.Volume)//按照体积计价
            {
                // PackageId is null because no express exists yet. CalculateExpressFee sets the
                // fees for the given customer code.
                list = req.PackageItem.Select(x => new Mellatec.Api.Domain.Express.ExpressPackageItem()
                {
                    UniqueId = Guid.NewGuid(),
                    PackageId = null,
                    ItemName = x.ItemName,
                    PackageCount = x.PackageCount,
                    PackageLength = x.PackageLength,
                    PackageWidth = x.PackageWidth,
                    PackageHeight = x.PackageHeight,
                    Weight = x.Weight,
                    Volume = x.Volume,
                    UnitPrice = x.UnitPrice
                }).ToList();
                list = service.CalculateExpressFee(string.Empty, req.CustomerCode, list, req.BillingMethod);
            }
            else if (req.BillingMethod == (int)BillingMethod.Weight || req.BillingMethod == (int)BillingMethod.Count)//按照重量计费、按照数量计费
            {
                // PackageItem must contain at least one line. An empty list throws
                // ArgumentOutOfRangeException and a null one NullReferenceException, and neither
                // is caught here.
                if (req.PackageItem[0].Weight <= 0)
                {
                    throw new Exception("按件计费和按方计费必须填写总重量！");
                }
                if (req.PackageItem[0].UnitPrice <= 0)
                {
                    throw new Exception("按件计费和按方计费必须填写单价！");
                }
                if (req.PackageItem[0].Volume <= 0)
                {
                    throw new Exception("按件计费和按方计费必须填写总体积！");
                }
                if (req.PackageItem[0].PackageCount <= 0)
                {
                    throw new Exception("按件计费和按方计费必须填写总数量！");
                }
                var packageItem = new Mellatec.Api.Domain.Express.ExpressPackageItem()
                {
                    UniqueId = Guid.NewGuid(),
                    PackageId = null,
                    ItemName = req.PackageItem[0].ItemName,
                    PackageCount = req.PackageItem[0].PackageCount,
                    PackageLength = 0,
                    PackageWidth = 0,
                    PackageHeight = 0,
                    Volume = req.PackageItem[0].Volume,
                    Weight = req.PackageItem[0].Weight,
                    CostWeight = req.PackageItem[0].Weight.GetValueOrDefault(),
                    UnitPrice = req.PackageItem[0].UnitPrice
                };
                if (packageItem.PackageCount <= 0)
                {
                    throw new Exception("按件计费和按方计费总数量必须大于零！");
                }
                // Per-piece weight again: 20 kg over 4 pieces is 5. Count billing of 4 pieces at
                // 12.5 gives a fee of 50.
                packageItem.Weight = req.PackageItem[0].Weight / packageItem.PackageCount;//记录单件重量
                if (req.BillingMethod == (int)BillingMethod.Weight)
                {
                    packageItem.ExpressFee = packageItem.Volume.GetValueOrDefault() * packageItem.UnitPrice;
                }
                else
                {
                    packageItem.ExpressFee = packageItem.PackageCount * packageItem.UnitPrice;
                }
                list = new List<Mellatec.Api.Domain.Express.ExpressPackageItem>() { packageItem };
            }
            else
            {
                throw new Exception("包车不用计算运费！");
            }
            // TotalWeight sums CostWeight, which for Weight and Count billing holds the full
            // entered weight rather than the per-piece value, so 20 kg over 4 pieces reports 20.
            var FreightAmount = list.Sum(x => x.ExpressFee);
            var TotalWeight = list.Sum(x => x.CostWeight);
            var TotalVolume = list.Sum(x => x.Volume);
            var response = new GetLocalExpressPriceResponse()
            {
                FreightAmount = FreightAmount,
                TotalWeight = TotalWeight,
                TotalVolume = TotalVolume.GetValueOrDefault(),
            };
            return response;
        }

        #region 通过手机号码查找单个Package集合
        /// <summary>
        /// 通过手机号码查找单个Package集合
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public ReleasePackageByMobileResponse GetReleasePackageByMobile(long warehouseId, ReleasePackageByMobileRequest request)
        {
            // Paged search of expresses by receiver mobile through
            // dbo.GetBusinessExpressListByReceiverMobile. Table 0 carries the total count in its
            // first cell and table 1 the page rows. Each row is then checked with
            // ExpressService.IsNeedPay for the current user.
            var para = new SqlParameter[]
                {
                    new SqlParameter("@PageIndex", request.PageIndex),
                    new SqlParameter("@PageSize", request.PageSize),
                    new SqlParameter("@WarehouseId", warehouseId),
                    new SqlParameter("@Mobile", request.Mobile),
                    new SqlParameter("@Language", request.Language)
                   
                };

            DataSet ds = DB.GetDataSet(DB.DataBase.TaltaNorAdminWorkDB, "dbo.GetBusinessExpressListByReceiverMobile", para);

            // Throws if table 0 has no rows or the procedure returns fewer than two tables;
            // nothing in this method catches it.
            int count = Convert.ToInt32(ds.Tables[0].Rows[0][0]);
            List<Mellatec.Api.Response.Admin.ReleasePackages> list = ds.Tables[1].ToList<Mellatec.Api.Response.Admin.ReleasePackages>();
            using (var dc = new ErpEntities())
            {
                // One lookup and one IsNeedPay call per row on a shared context. A row defaults to
                // not needing payment, and NeedPayAmount is set only when IsNeedPay returns true.
                foreach (var item in list)
                {
                    item.IsNeedPay = false;
                    var express = dc.BusinessExpresses.FirstOrDefault(x => x.ExpressId == item.ExpressId);
                    var service = new ExpressService();
                    List<PackageItem2FinanceDetails> details;
                    if (service.IsNeedPay(dc, express, MellatecContext.Current.User, out details))
                    {
                        item.IsNeedPay = true;
                        // The amount due is the sum of Credit over the detail rows IsNeedPay
                        // returned, so it matches what GetPaymenyInfo would charge for the same
                        // express.
                        item.NeedPayAmount = details.Sum(x => x.Credit);
                    }
                }
            }
            return new ReleasePackageByMobileResponse()
            {
                Count = count,
                List = list
            };
        }
        #endregion

        #region 商品放行操作
        /// <summary>
        /// 商品放行操作
        /// </summary>
        /// <param name="ExpressIdList">ExpressIdList</param>
        public void ReleasePackage(long warehouseId, ReleasePackageRequest request)
        {
            // Releases each listed express at the given warehouse, validating and saving one at a
            // time. Because each express is saved before the next is checked, a failure partway
            // leaves the earlier ones released. A duplicate id fails on its second occurrence with
            // error 46, since the first already saved a Released trace at this warehouse.
            if (request.ExpressIds == null || request.ExpressIds.Count <= 0)
            {
                throw new MellatecException("请正确选择包裹！");
            }
            using (var dc = new ErpEntities())
            {
                foreach (var expressId in request.ExpressIds)
                {
                    var express = dc.BusinessExpresses.FirstOrDefault(p => p.ExpressId == expressId);
                    if (express == null)
                    {
                        throw new MellatecException((int)ErrorCode.Kuaidi, (int)SubErrorCode.Source, 15, request.Language);
                    }
                    // A COD express with positive freight and no payment time cannot be released
                    // (error 18).
                    if (express.PayTypeId == (byte)PayType.COD)
                    {
                        if (express.FreightAmount > 0 && express.PayOn == null)
                            throw new MellatecException((int)ErrorCode.Kuaidi, (int)SubErrorCode.Source, 18, request.Language);
                    }
                    var extend = dc.BusinessExpressExtends.FirstOrDefault(x => x.ExpressId == express.ExpressId);
                    // Refused expresses are released at their origin warehouse and all others at
                    // their target warehouse. A mismatch raises error 44 with the expected and
                    // actual warehouse ids.
                    if (extend != null && extend.IsRefuse == true)
                    {
                        if (warehouseId != express.WarehouseId)
                            throw new MellatecException((int)ErrorCode.Kuaidi, (int)SubErrorCode.Source, 44, request.Language, express.WarehouseId, warehouseId);
                    }
                    else if (warehouseId != express.TargetWarehouseId)
                    {
                        throw new MellatecException((int)ErrorCode.Kuaidi, (int)SubErrorCode.Source, 44, request.Language, express.TargetWarehouseId, warehouseId);
                    }
                    var customer = dc.Customers.FirstOrDefault(p => p.CustomerId == express.CustomerId);
                    if (customer == null)
                    {
                        throw new MellatecException((int)ErrorCode.Kuaidi, (int)SubErrorCode.Source, 2, request.Language);
                    }
                    // An existing Released trace at this warehouse means the express was already
                    // released here (error 46).
                    var trace = dc.ExpressOperationTraces.FirstOrDefault(p => p.ExpressId == express.ExpressId && p.WarehouseId == warehouseId && p.ExpressStatuId == (byte)ExpressStatus.Released);
                    if (trace != null)
                    {
                        throw new MellatecException((int)ErrorCode.Kuaidi, (int)SubErrorCode.Source, 46, request.Language);
                    }
                    // Refused COD packages skip the payment check. All others must have nothing
                    // outstanding according to IsNeedPay.
                    if (express.PayTypeId == (byte)PayType.COD && extend != null && extend.IsRefuse == true)
                    {
                        //COD并且拒收的package跳过费用处理
                    }
                    else
                    {
                        var service = new ExpressService();
                        List<PackageItem2FinanceDetails> details;
                        if (service.IsNeedPay(dc, express, MellatecContext.Current.User, out details))
                        {
                            throw new MellatecException("存在订单未付款！");
                        }
                    }
                    // Status and trace are set together and saved in the same SaveChanges, which
                    // is what the duplicate check above relies on.
                    express.ExpressStatuId = (byte)ExpressStatus.Released;
                    dc.ExpressOperationTraces.AddObject(new ExpressOperationTrace()
                    {
                        UniqueId = Guid.NewGuid(),
                        ExpressId = express.ExpressId,
                        ExpressStatuId = (byte)ExpressStatus.Released,
                        WarehouseId = (int)warehouseId,
                        TargetWarehouseId = null,
                        OperationOn = DateTime.Now,
                        OperationName = MellatecContext.Current.User.NativeName
                    });
                    if (dc.SaveChanges() > 0)
                    {
                        if (express.SourceId == (byte)ExpressSourceType.Mall)
                        {
                            try
                            {
                                // Mall-sourced expresses set charge state 2 with the current
                                // user's id and name. Errors are swallowed, so the release stands
                                // even if this update fails.
                                DB.ExecuteNonQueryWithStoreProcedure("dbo.OperChargeStateForPackageAndOrder", ChargeStateDataBase
                                    , new SqlParameter("@ExpressNo", express.ExpressNo)
                                    , new SqlParameter("@StateId", 2)
                                    , new SqlParameter("@OperUserId", MellatecContext.Current.User.UserId)
                                    , new SqlParameter("@OperUserName", MellatecContext.Current.User.NativeName));
                            }
                            catch
                            {

                            }
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// 获取支付的参数，并生成支付单
        /// </summary>
        /// <returns></returns>
        public ExpressPaymentResponse GetPaymenyInfo(ExpressPaymentRequest request)
        {
            // Builds a payment order for the amount still owed. IsNeedPay supplies the outstanding
            // fee rows, their Credit values are summed, and the total is posted to the payment hub
            // through DefaultApiClient. Both no-payment cases throw: IsNeedPay returning false, or
            // a sum of zero or less.
            using (var dc = new ErpEntities())
            {
                var model = dc.BusinessExpresses.FirstOrDefault(x => x.ExpressId == request.ExpressId);
                if (model == null)
                {
                    throw new MellatecException((int)ErrorCode.Kuaidi, (int)SubErrorCode.Source, 15, request.Language);
                }
                //拿应收总费用
                bool result;
                List<PackageItem2FinanceDetails> needPayDetail;
                var service = new ExpressService();
                result = service.IsNeedPay(dc, model, MellatecContext.Current.User, out needPayDetail);
                if (!result)
                {
                    throw new Exception("当前快递无需支付费用");
                }
                // Summing nullable Credit values skips nulls, so details whose credits are all
                // null sum to 0 and are rejected below.
                var RechargeAmount = needPayDetail.Sum(x => x.Credit);
                if (RechargeAmount <= 0)
                {
                    throw new Exception("当前快递无需支付费用");
                }

                // Sets the protocol list for every later ServicePointManager connection in the
                // process, not only this request.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;
                // Amount is the summed outstanding fees and BusinessNO is the express number. The
                // channel, pay-type and business-type values are fixed for every express payment.
                var req = new ThirdPaymentRequest()
                {
                    ApiName = "api/PaymentHub",
                    BusinessNO = model.ExpressNo,
                    Amount = RechargeAmount.GetValueOrDefault(),
                    NotifyUrl = request.NotifyUrl,
                    Memo = string.Empty,
                    PaymentBusinessTypeEnum = (byte)PaymentBusinessType.Express,
                    PaymentSubBusinessTypeEnum = (byte)PaymentSubBusinessType.Express,
                    RechargeType = "ABA",
                    Channel = 1,
                    PayType = "abapay_khqr",
                    WebsiteId = 0
                };
                // Calls the Wms API over HTTP and copies the hub's payment fields, including the
                // QR string, into the response one by one.
                var resp = DefaultApiClient.DoPostResult<OtherRechargesResponse, ThirdPaymentRequest>(req, AccessType.Http, Mellatec.Portal.Model.Enums.ApiType.Wms);
                var responseData = new ExpressPaymentResponse()
                {
                    PaymentParams = resp.PaymentParams,
                    AduitNo = resp.AduitNo,
                    RecordId = resp.RecordId,
                    QRString = resp.QRString,
                    RechargeData = resp.RechargeData,
                    RechargeAmount = resp.RechargeAmount,
                    AccountAmount = resp.AccountAmount,
                    FeeAmount = resp.FeeAmount,
                    Rate = resp.Rate,
                };

                return responseData;
            }
        }

        /// <summary>
        /// 按操作类型获取快递相关数据
        /// </summary>
        /// <param name="id"></param>
        /// <param name="op_type"></param>
        /// <param name="para_list"></param>
        /// <returns></returns>
        private DataSet GetModel(Guid id, string op_type, string para_list)
        {
            // Shared reader for the detail methods. The single procedure dbo.GetExpressModelData
            // chooses its query by op_type, and para_list is passed through. The number and order
            // of result tables depend on op_type, which is why each caller indexes tables by
            // position. Errors are rethrown to the caller's catch.
            DataSet ds = new DataSet();
            try
            {
                SqlParameter[] para = {
                                        new SqlParameter("@Id", id),
                                        new SqlParameter("@op_type", op_type),
                                        new SqlParameter("@para_list", para_list)
                                      };

                ds = DB.GetDataSet(DB.DataBase.TaltaNorAdminWorkDB, "dbo.GetExpressModelData", para);
            }
            catch (Exception)
            {
                throw;
            }
            return ds;
        }
    }
}
