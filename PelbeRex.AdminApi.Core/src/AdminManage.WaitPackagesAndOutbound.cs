/*
 * Handles admin operations for signing in packages that are waiting for receipt and for scanning
 * boxes into an outbound collect batch. The wait-package methods read paged lists and package
 * details from stored procedures. SignWaitPackage then rebuilds an express record's package items
 * through Entity Framework and passes the signed quantities to a stored procedure. ScanCollectBox
 * marks a box as scanned by the user after checking that it fits the batch the user already holds,
 * which it reads through GetUser2CollectBoxList, and RemoveCollectBox clears that mark. Most
 * errors are caught and turned into response objects by ApiUtils.FollowException instead of being
 * rethrown.
 */
using PelbeRex.AdminApi.Core.Comm;
using PelbeRex.AdminApi.Core.Domin;
using PelbeRex.Wms.Services;
using Pelberex.Shop.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Configuration;
using System.Net.Mail;
using System.Web;
using System.Web.Http;
using System.Web.Script.Serialization;
using System.Web.UI.WebControls;
using Mellatec;
using Mellatec.Api;
using Mellatec.Api.Domain;
using Mellatec.Api.Request.Admin;
using Mellatec.Api.Response.Admin;
using Mellatec.Data.Passport.SqlClient;
using Mellatec.Data.SqlClient;
using Mellatec.Portal.ApiClient.Helpers;

namespace PelbeRex.AdminApi.Core
{
    public partial class AdminManage
    {
        #region 签收老包裹
        /// <summary>
        /// Runs GetWaitPackageListByExpress with every filter passed as a string. The procedure
        /// must return the total count in the first cell of table 0 and the page rows in table 1. A
        /// missing table or a count that is not a number throws, and the caller gets the response
        /// built by FollowException.
        /// </summary>
        public GetWaitPackageListResponse GetWaitPackageListResponse(string pageSize,string pageIndex, string startDate, string endDate,  string expressNo, string orderNo, string shopName, string language)
        {
            GetWaitPackageListResponse resp = new GetWaitPackageListResponse();
            try
            {
                SqlParameter[] pars = new SqlParameter[]
                {
                    new SqlParameter("@PageSize",pageSize),
                    new SqlParameter("@PageIndex",pageIndex),
                    new SqlParameter("@ShopName",shopName),
                    new SqlParameter("@OrderNo",orderNo),
                    new SqlParameter("@ExpressNo",expressNo),
                    new SqlParameter("@DateFrom",startDate),
                    new SqlParameter("@DateTo",endDate),
                    new SqlParameter("@Language",language),
                };

                DataSet ds = DB.GetDataSet(DB.DataBase.Pelberex_AdminService, "GetWaitPackageListByExpress", pars);

                resp.PackageList = ds.Tables[1].ToList<ShopPackage>();
                resp.TotalCount = int.Parse(ds.Tables[0].Rows[0][0].ToString());
                return resp;
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<GetWaitPackageListResponse>(ex);
            }
        }

        /// <summary>
        /// Reads one package's header from the first row of table 0 and its items from table 1. If
        /// table 0 has no rows, the Rows[0] access throws and the FollowException response is
        /// returned. The Id column must parse as a Guid.
        /// </summary>
        public GetWaitPackageItemListResponse GetWaitPackageItemListResponse(string packageId, string language)
        {
            GetWaitPackageItemListResponse resp = new GetWaitPackageItemListResponse();
            try
            {
                SqlParameter[] pars = new SqlParameter[]
                {
                    new SqlParameter("@PackageId",packageId),
                    new SqlParameter("@Language",language)
                };

                DataSet ds = DB.GetDataSet(DB.DataBase.Pelberex_AdminService, "GetWaitPackageItemsByExpress", pars);

                resp.ItemList = ds.Tables[1].ToList<Prodcut>();
                resp.ExpressNo = ds.Tables[0].Rows[0]["ExpressNo"].ToString();
                resp.OrderNo = ds.Tables[0].Rows[0]["OrderNo"].ToString();
                resp.PackageId = new Guid(ds.Tables[0].Rows[0]["Id"].ToString());
                resp.TartWarehouse = ds.Tables[0].Rows[0]["WareHouseName"].ToString();
                return resp;
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<GetWaitPackageItemListResponse>(ex);
            }
        }

        public SignWaitPackageResponse SignWaitPackage(WaitPackageSignRequest req, Int64 userId, string userName)
        {
            SignWaitPackageResponse resp = new SignWaitPackageResponse();
            try
            {
                // An empty list and a list whose quantities sum to zero or less are rejected with
                // different codes before any database work. For example, quantities 2 and -2 sum
                // to 0 and are rejected.
                if (req.ItemList.Count() == 0)
                {
                    throw new MellatecException(100, 338, 40, req.Language);
                }

                var signCount = req.ItemList.Sum(p => p.Quantity);
                if (signCount <= 0)
                {
                    throw new MellatecException(100, 338, 41, req.Language);
                }

                using (var gxShopDb = new PelbeRex_SellersEntities())
                {
                    using (var gxAdmin = new ErpEntities())
                    {
                        var express = gxAdmin.BusinessExpresses.FirstOrDefault(p => p.ExpressNo == req.ExpressNo);
                        if (express == null)
                        {
                            throw new MellatecException(100, 338, 44, req.Language);
                        }

                        // Only an express record with status 1 can be signed. A missing record and
                        // a record in any other status raise different codes.
                        if (express.ExpressStatuId != 1)
                        {
                            throw new MellatecException(100, 338, 43, req.Language);
                        }

                        // Old items are only marked for deletion here and are removed by the same
                        // SaveChanges call that inserts the new rows. Signing again therefore
                        // replaces the express items instead of adding to them.
                        var expItems = gxAdmin.ExpressPackageItems.Where(p => p.ExpressId == express.ExpressId).ToList();
                        if (expItems.Count() > 0)
                        {
                            expItems.ForEach(expressItem => {
                                gxAdmin.ExpressPackageItems.DeleteObject(expressItem);
                            });
                        }
                        
                        List<ProductItem> products = new List<ProductItem>();


                        foreach (var item in req.ItemList)
                        {
                            // Items with zero or negative quantity are skipped, even when the
                            // total quantity is positive.
                            if (item.Quantity > 0)
                            {
                                // A package item that cannot be found is not rejected. No express
                                // row is created for it, but it is still added to products and
                                // passed to the stored procedure.
                                var packItem = gxShopDb.ShopPackageItems.FirstOrDefault(p => p.Id == item.PackageItemId);
                                if (packItem != null)
                                {
                                    // The requested quantity may not exceed the packed quantity.
                                    // For example, packed 3 and requested 4 throws, and nothing is
                                    // saved.
                                    if (packItem.Quantity < item.Quantity)
                                    {
                                        throw new MellatecException(100, 338, 42, req.Language);
                                    }
                                    // The order item supplies the product name for the express
                                    // row. If it is missing, the whole request stops before
                                    // anything is saved.
                                    var orderItem = gxShopDb.OrderItems.FirstOrDefault(p => p.ItemId == packItem.ItemId);
                                    if (orderItem == null)
                                    {
                                        throw new MellatecException(100, 338, 40, req.Language);
                                    }
                                    var expressItem = new ExpressPackageItem()
                                    {
                                        UniqueId = Guid.NewGuid(),
                                        ExpressId = express.ExpressId,
                                        ItemName = orderItem.ProductName,
                                        PackageCount = item.Quantity,
                                    };
                                    gxAdmin.ExpressPackageItems.AddObject(expressItem);
                                }
                                products.Add(new ProductItem()
                                {
                                    Id = item.PackageItemId,
                                    Quantity = item.Quantity
                                });
                            }
                        }
                        

                        // The signed items become the table-valued parameter
                        // @udt_ShopPackageItems.
                        DataTable dt = DataTableExtension.ListToDataTable(products);

                        // If no ERP rows changed, the stored procedure is skipped and an empty
                        // success response is still returned. This happens, for example, when
                        // every requested package item was missing and there were no old items to
                        // delete.
                        if (gxAdmin.SaveChanges() > 0)
                        {
                            try
                            {
                                SqlParameter[] pars = new SqlParameter[]
                                {
                                    new SqlParameter("@ExpressNo",req.ExpressNo),
                                    new SqlParameter("@StateId",1),
                                    new SqlParameter("@OperUserId",userId),
                                    new SqlParameter("@OperUserName",userName),
                                    new SqlParameter("@udt_ShopPackageItems",dt)
                                };
                                // Runs only after the ERP save has already committed. If it fails,
                                // the rebuilt express items stay in place and the error reaches
                                // the outer catch.
                                DB.ExecuteNonQueryWithStoreProcedure("dbo.OperChargeStateForPackageAndOrder", DB.DataBase.Pelberex_AdminService, pars);
                            }
                            catch
                            {
                                throw;
                            }
                        }
                    }
                }
                return resp;
            }
            catch (Exception ex)
            {
                return ApiUtils.FollowException<SignWaitPackageResponse>(ex);
            }
        }

        #endregion

        #region 出仓操作

        /// <summary>
        /// 出仓扫描
        /// </summary>
        /// <param name="boxSerialNo"></param>
        /// <param name="userId"></param>
        /// <param name="userName"></param>
        /// <param name="language"></param>
        /// <returns></returns>
        public User2CollectBoxResponse ScanCollectBox(string boxSerialNo,long userId,string userName, string language)
        {
            // TipCode 1 means the scan was saved, 2 means no matching box was found, and 3 means
            // any other failure. The noBox flag is how the catch tells case 2 apart from case 3.
            var resp = new User2CollectBoxResponse();
            var noBox = false;
            try
            {
                using (var erpEt = new ErpEntities())
                {
                    // Only boxes with a target warehouse are matched. A box that is already
                    // collected (CollectUniqueId set) or has no positive weight is refused.
                    var box = erpEt.StockOutBoxes.FirstOrDefault(p => p.BoxSerialNo == boxSerialNo && p.TargetWarehouseId != null);
                    if (box != null)
                    {
                        if (box.CollectUniqueId != null)
                        {
                            throw new Exception("该箱子已经集包，请勿重复集包");
                        }

                        if(box.BoxWeight == null || box.BoxWeight <= 0)
                        {
                            throw new Exception("该箱子还未确认尺寸，请勿集包");
                        }

                        // For these freight calculation types, a stock-in order linked to the box
                        // must exist before it can be scanned.
                        if (box.CalculateFreightTypeId == (int)EnumBoxFreightType.CIF || box.CalculateFreightTypeId == (int)EnumBoxFreightType.Amount || box.CalculateFreightTypeId == (int)EnumBoxFreightType.CombineCIF || box.CalculateFreightTypeId == (int)EnumBoxFreightType.CombineAmount || box.CalculateFreightTypeId == (int)EnumBoxFreightType.CustomsDeclaration)
                        {
                            var stockIn = erpEt.StockInOrders.FirstOrDefault(p => p.BoxId == box.BoxId);
                            if (stockIn == null)
                            {
                                throw new Exception("未找到货物商品详情，请联系技术支持，箱子id:" + box.BoxSerialNo);
                            }
                        }
                        var isSpecial = box.TranationalFreightTypeId.Value;
                        // The boxes this user has scanned but not yet collected form the batch
                        // being built. When the batch is empty, the box skips every compatibility
                        // check below.
                        var stockBoxList = GetUser2CollectBoxList(userId);
                        if (stockBoxList != null && stockBoxList.BoxList.Count > 0)
                        {

                            // A Logistics box can only start a batch and can never join one.
                            if (box.CalculateFreightTypeId == (int)EnumBoxFreightType.Logistics)
                            {
                                throw new Exception("物流件不能进行合并集包，只能是一批货一个集包");
                            }
                            // The batch's reference box is the one with the highest BoxGoodTypeId.
                            // The new box is compared only against this box.
                            var stockBo = stockBoxList.BoxList.OrderByDescending(p => p.BoxGoodTypeId).FirstOrDefault();
                            var stockBoxId = stockBo.BoxId;

                            if (box.TranationalFreightTypeId == (int)ETransnationalFreightType.LargeKargo || box.TranationalFreightTypeId == (int)ETransnationalFreightType.SpecialLine)
                            {
                                // Goods types are compared only when both are set, so a box
                                // without a goods type passes this check.
                                if ((stockBo.BoxGoodTypeId != null && box.BoxGoodTypeId != null) && (stockBo.BoxGoodTypeId != box.BoxGoodTypeId))
                                {
                                    throw new Exception("货物类型一致才能一起集包");
                                }
                            }
                            // Transnational freight type and freight calculation type must both
                            // match the reference box exactly.
                            if (stockBo.TranationalFreightTypeId != box.TranationalFreightTypeId)
                            {
                                throw new Exception("运输方式不一致，请选择相同的运输方式");
                            }
                            if (stockBo.CalculateFreightTypeId != box.CalculateFreightTypeId)
                            {
                                throw new Exception("扫描的箱子类型和当前将集包的类型不一致");
                            }


                            if (box.TranationalFreightTypeId == (int)ETransnationalFreightType.LargeKargo || box.TranationalFreightTypeId == (int)ETransnationalFreightType.SpecialLine)
                            {

                                // A special-line box must share, through dictionary entries of
                                // type 180, the same Code as the reference box's category. A
                                // LargeKargo box must instead share the reference box's target
                                // warehouse.
                                if (box.TranationalFreightTypeId == (int)ETransnationalFreightType.SpecialLine)
                                {
                                    var gcBox = erpEt.Base_Dictionary.FirstOrDefault(p => p.Type == 180 && p.Value == stockBo.BoxCategoryId);
                                    if (gcBox == null)
                                    {
                                        throw new Exception("未找到类型");
                                    }
                                    var boxEx = erpEt.Base_Dictionary.FirstOrDefault(p => p.Type == 180 && p.Value == box.BoxCategoryId);
                                    if (boxEx == null)
                                    {
                                        throw new Exception("未找到类型");
                                    }
                                    if (gcBox.Code != boxEx.Code)
                                    {
                                        throw new Exception("转运空运类目不一样，不能一起集包");
                                    }

                                }
                                else
                                {

                                    if (box.TargetWarehouseId.Value != stockBo.TargetWarehouseId)
                                    {
                                        throw new Exception("目标仓储不一致，当前箱子不能一起集包");
                                    }
                                }
                            }


                            //vip客户所有单独集包
                            if (!string.IsNullOrEmpty(box.VipCode))
                            {
                                if(string.IsNullOrEmpty(stockBo.VipCode))
                                {
                                    throw new Exception("vip客户的货只能单独集包");
                                }

                                // A VIP box may join only a batch whose reference box has a VIP
                                // code with the same first 7 characters. A code shorter than 7
                                // characters makes Substring throw, which ends as TipCode 3.
                                var oldVipCode = stockBo.VipCode.Substring(0, 7);
                                var newVipCode = box.VipCode.Substring(0, 7);

                                if(oldVipCode != newVipCode)
                                {
                                    throw new Exception("只有同一个vip的货才能集包在一起");
                                }
                            }
                            else if (!string.IsNullOrEmpty(stockBo.VipCode))
                            {
                                // A non-VIP box cannot join a batch whose reference box is a VIP
                                // box.
                                throw new Exception("vip客户的货只能单独集包");
                            }
                        }

                        // Setting the audit fields is the whole effect of a scan, and
                        // RemoveCollectBox clears them again. The stored time is UTC shifted by 8
                        // hours.
                        box.AuditedById = userId;
                        box.AuditedByName = userName;
                        box.AuditedOn = DateTime.UtcNow.AddHours(8);
                        // If SaveChanges writes nothing, TipCode is left unset and no error is
                        // reported.
                        if (erpEt.SaveChanges() > 0)
                        {
                            resp.TipCode = 1;
                        }
                    }
                    else
                    {
                        // Set before throwing so that the catch reports TipCode 2 instead of 3.
                        noBox = true;
                        throw new Exception("未找到箱子信息");
                    }
                }
            }
            catch (Exception ex)
            {
                resp = ApiUtils.FollowException<User2CollectBoxResponse>(ex);
                resp.TipCode = 3;
                if (noBox)
                {
                    resp.TipCode = 2;
                }
            }
            return resp;
        }

        /// <summary>
        /// 出仓移除
        /// </summary>
        /// <param name="boxSerialNo"></param>
        /// <param name="userId"></param>
        /// <param name="userName"></param>
        /// <returns></returns>
        public User2CollectBoxResponse RemoveCollectBox(string boxSerialNo, long userId, string userName)
        {
            // Undoes a scan. The box must exist with a target warehouse, must not be collected
            // yet, and must carry audit fields. Every failure, including a missing box, reports
            // TipCode 3.
            var resp = new User2CollectBoxResponse();
            try
            {
                using (var erpEt = new ErpEntities())
                {
                    var box = erpEt.StockOutBoxes.FirstOrDefault(p => p.BoxSerialNo == boxSerialNo && p.TargetWarehouseId != null);
                    if (box != null)
                    {
                        if (box.CollectUniqueId != null)
                        {
                            throw new Exception("该箱子已经集包，请勿操作移除");
                        }
                        if (box.AuditedById == null)
                        {
                            throw new Exception("该箱子位操作扫描，请勿操作移除");
                        }
                        box.AuditedById = null;
                        box.AuditedByName = null;
                        box.AuditedOn = null;
                        box.ModifiedById = userId;
                        box.ModifiedByName = userName;
                        // ModifiedOn uses the server's local time, unlike the UTC+8 value
                        // ScanCollectBox writes to AuditedOn.
                        box.ModifiedOn = DateTime.Now;
                        if (erpEt.SaveChanges() > 0)
                        {
                            resp.TipCode = 1;
                        }
                    }
                    else
                    {
                        throw new Exception("未找到箱子信息");
                    }
                }
            }
            catch (Exception ex)
            {
                resp = ApiUtils.FollowException<User2CollectBoxResponse>(ex);
                resp.TipCode = 3;
            }
            return resp;
        }
        
        /// <summary>
        /// 获取出仓集合
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public User2CollectBoxDetailResponse GetUser2CollectBoxList(Int64 userId)
        {
            // There is no try/catch here, so query errors reach the caller. In ScanCollectBox they
            // end as TipCode 3.
            User2CollectBoxDetailResponse resp = new User2CollectBoxDetailResponse();
            
            SqlParameter[] param = new SqlParameter[]
           {
                  new SqlParameter("@UserId",userId)
           };
            DataTable dt = DB.GetData(DB.DataBase.PelbeRex_BUSSINESSERP, "dbo.GetWaitCollectBoxListByUser", param);
            // Boxes are ordered by RowNum, highest first. The header fields come from the first
            // row of the unsorted table. With no rows, those fields stay unset and BoxList is an
            // empty list.
            var boxList = dt.ToList<CollectBoxDetail>().OrderByDescending(p => p.RowNum).ToList();
            if (boxList.Count() > 0)
            {
                resp.TargetWarehouseName = dt.Rows[0]["TargetWarehouseName"].ToString();
                resp.FreightType = dt.Rows[0]["TranslationFreightType"].ToString();
            }
            
            resp.BoxList = boxList;
            return resp;
        }


        #endregion

        /// <summary>
        /// 检查是否拒签
        /// </summary>
        /// <param name="code"></param>
        public void CheckRefuseCode(string code)
        {
            // Reads the comma-separated RefusedCode app setting, which must exist for ToString to
            // succeed.
            var codeList = System.Web.Configuration.WebConfigurationManager.AppSettings["RefusedCode"].ToString();
            var codeLstString = codeList.Split(',').ToList();

            // Split always yields at least one entry. Matching is exact and case-sensitive, so
            // spaces left around commas in the setting become part of the entries and stop those
            // codes from matching.
            if (codeLstString.Count() > 0)
            {
                if (codeLstString.Contains(code))
                {
                    throw new Exception("该客户的包裹拒绝签收进入系统");
                }
            }
        }
    }
}
