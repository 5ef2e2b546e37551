/*
 * Holds admin operations for warehouse parcel handling: taking a box out of a transnational
 * express order, signing in an incoming express package, queueing a sign-in scan record, looking
 * up an app's newest version and listing express companies with pinyin search keys. Each public
 * operation opens its own data context and saves once at the end, except
 * CreateAsyncPrcessingRecord, which only stages a row in a context the caller owns and saves.
 * Failures surface in different ways: RemoveBoxFromOrder, GetExpressCompany and
 * SignExpressNoRecord turn exceptions into a response through FollowException, SignForPackage
 * rethrows a plain exception, and CheckVersion lets them propagate.
 */
using System;
using Mellatec;
using System.Linq;
using Mellatec.Api.Request.Admin;
using Mellatec.Api.Response.Admin;
using System.Collections.Generic;
using Mellatec.Api.Response;
using System.Threading.Tasks;
using System.Data.Entity;

namespace PelbeRex.AdminApi.Core
{
    public partial class AdminManage
    {
        /// <summary>
        /// Takes one box out of a transnational express order and returns the box to in-stock
        /// status. All checks run before any change, so a missing order, box or link, or an already
        /// picked item, leaves the database untouched. Every exception, including the save check,
        /// becomes the returned response through FollowException.
        /// </summary>
        public Mellatec.Api.Response.Admin.RemoveBoxFromOrderResponse RemoveBoxFromOrder(string boxserial_no, string order_no, long userId, string userName, string language)
        {
            var response = new Mellatec.Api.Response.Admin.RemoveBoxFromOrderResponse();

            try
            {
                using (var db = new Mellatec.Data.SqlClient.ErpEntities())
                {
                    var order = db.TransnationalExpressOrders.FirstOrDefault(p => p.OrderNo == order_no);
                    if (order == null)
                    {
                        throw new Mellatec.MellatecException((int)Mellatec.StatusCode.ArgumentException, (int)Mellatec.Pages.StockOut, (int)RemoveBoxFromOrderResponse.MellatecBoxInfo.No104, language, new object[] { order_no });
                    }
                    // Only boxes without a target warehouse qualify, so a serial whose box has a
                    // TargetWarehouseId is reported as not found (No105).
                    var box = db.StockOutBoxes.FirstOrDefault(p =>p.BoxSerialNo== boxserial_no && !p.TargetWarehouseId.HasValue);

                    if (box == null)
                    {
                        throw new Mellatec.MellatecException((int)Mellatec.StatusCode.ArgumentException, (int)Mellatec.Pages.StockOut, (int)RemoveBoxFromOrderResponse.MellatecBoxInfo.No105, language, new object[] { boxserial_no });
                    }
                    // The box must belong to this particular order; a box linked only to another
                    // order gives No106.
                    var orderItem = db.TransnationalExpressOrderItems.FirstOrDefault(p => p.BoxId == box.BoxId && p.TransnationalId == order.TransnationalId);
                    if (orderItem == null)
                    {
                        throw new Mellatec.MellatecException((int)Mellatec.StatusCode.ArgumentException, (int)Mellatec.Pages.StockOut, (int)RemoveBoxFromOrderResponse.MellatecBoxInfo.No106, language, new object[] { boxserial_no, order_no });
                    }
                    //被拣货之后禁止移除
                    else if(orderItem.PickOn.HasValue)
                    {
                        throw new Mellatec.MellatecException((int)Mellatec.StatusCode.ArgumentException, (int)Mellatec.Pages.StockOut, (int)RemoveBoxFromOrderResponse.MellatecBoxInfo.No107, language, new object[] { boxserial_no, order_no });
                    }

                    box.InStockStatusId = (byte)MagicNumbers.BoxInStockStatus.WarehouseIn;//状态改为已入库
                    // Remark is overwritten, not appended, with the current time, the operator and
                    // the order number.
                    box.Remark = string.Format(@"{0},{1}移出配送单：{2}", DateTime.Now, userName, order.OrderNo);

                    db.TransnationalExpressOrderItems.DeleteObject(orderItem);
                    // This query goes to the database, where the deleted item is still present
                    // until SaveChanges, so the removed box is excluded by BoxId. Example: an
                    // order with boxes A (unpicked) and B (picked); removing A finds no other
                    // unpicked item and the order status is reset.
                    var unpickedItem = db.TransnationalExpressOrderItems.FirstOrDefault(p => !p.PickOn.HasValue && p.TransnationalId == order.TransnationalId && p.BoxId != box.BoxId);
                    // Runs both when every remaining item is picked and when the order has no
                    // items left.
                    if (unpickedItem == null)
                    {
                        order.StatuId = (byte)Mellatec.MagicNumbers.TransnationalStatu.YouJianContractInitiated;
                        var transntionalOrderOperationRecord = new Mellatec.Data.SqlClient.TransnationalOrderOperationRecord();
                        transntionalOrderOperationRecord.UniqueId = Guid.NewGuid();
                        transntionalOrderOperationRecord.TransnationalId = order.TransnationalId;
                        transntionalOrderOperationRecord.TypeId = (byte)Mellatec.MagicNumbers.TransnationalStatu.YouJianContractInitiated;
                        transntionalOrderOperationRecord.OperationTime = DateTime.Now;
                        transntionalOrderOperationRecord.OperationById = userId;
                        transntionalOrderOperationRecord.OperationByName = userName;
                        db.TransnationalOrderOperationRecords.AddObject(transntionalOrderOperationRecord);
                    }
                    // Deletion, box update, status change and the operation record are committed
                    // together; a save that reports zero affected rows is turned into No109.
                    if (db.SaveChanges() <= 0)
                        throw new Mellatec.MellatecException((int)Mellatec.StatusCode.ArgumentException, (int)Mellatec.Pages.StockOut, (int)RemoveBoxFromOrderResponse.MellatecBoxInfo.No109, language);

                }
            }
            catch (Exception ex)
            {
                return Mellatec.Portal.ApiClient.Helpers.ApiUtils.FollowException<Mellatec.Api.Response.Admin.RemoveBoxFromOrderResponse>(ex);
            }

            return response;
        }
        /// <summary>
        /// Only adds the record to the given context; nothing is written until the caller calls
        /// SaveChanges on that same context. FinishTime stays null and the created and modified
        /// fields share the same user and time.
        /// </summary>
        public void CreateAsyncPrcessingRecord(Mellatec.Data.SqlClient.ErpEntities db, byte type_id, Guid bussiness_id, long user_id, string user_name)
        {
            var record = new Mellatec.Data.SqlClient.AsyncProcessingRecord();

            record.UniqueId = Guid.NewGuid();
            record.AsyncTypeId = type_id;
            record.BussinessId = bussiness_id;
            record.FinishTime = null;

            record.CreatedById = user_id;
            record.CreatedByName = user_name;
            record.CreatedOn = DateTime.Now;
            record.ModifiedById = user_id;
            record.ModifiedByName = user_name;
            record.ModifiedOn = DateTime.Now;

            db.AsyncProcessingRecords.AddObject(record);
        }

        /// <summary>
        /// Has no try/catch, so a malformed app_id (Guid.Parse throws FormatException), an unknown
        /// app or an app without an available version reaches the caller as an exception.
        /// </summary>
        public Mellatec.Api.Response.VersionGetResponse CheckVersion(string app_id)
        {
            Mellatec.Api.Response.VersionGetResponse response = new Mellatec.Api.Response.VersionGetResponse();
            using (var db = new Mellatec.Data.Apps.SqlClient.AppsEntities())
            {
                var id = Guid.Parse(app_id);
                var app = db.Apps.FirstOrDefault(o => o.AppId == id);
                if (app == null)
                {
                    throw new ArgumentOutOfRangeException("app_id", "app_id不存在。");
                }

                // Picks the available version with the latest CreatedOn; IsAvailable filters
                // before ordering, so a newer unavailable version is skipped.
                var newest = app.AppVersions.Where(p => p.AppId == app.AppId && p.IsAvailable).OrderByDescending(p => p.CreatedOn).FirstOrDefault();
                if (newest == null)
                {
                    Mellatec.Trace.ServerSide.Instance.Info("安卓没有设置版本号。");
                    throw new Exception("安卓没有设置版本号。");
                }
                // Store links come from the parent app, while the forbidden, force-update and
                // description flags come from the chosen version row.
                response.Version = new Mellatec.Api.Domain.Version()
                {
                    IsForbidden = newest.IsForbidden,
                    AppStoreLink = newest.Apps.AppStoreLink,
                    GoogleMarketLink = newest.Apps.GoogleMarketLink,
                    NewestDescription = newest.NewestDescription,
                    NewestVersion = newest.Version,
                    IsForceUpdating = newest.IsForceUpdating
                };
            }
            return response;
        }

        /// <summary>
        /// Builds the company list with three pinyin search keys per name; any failure, including a
        /// conversion error escaping the pinyin helpers, returns a FollowException response
        /// instead.
        /// </summary>
        public GetCompanyResponse GetExpressCompany()
        {
            var response = new GetCompanyResponse();
            try
            {
                List<Mellatec.Api.Domain.Admin.Company> companyLists = new List<Mellatec.Api.Domain.Admin.Company> { };
                using (var db = new Mellatec.Data.SqlClient.ErpEntities())
                {
                    // Keeps non-deleted companies that have a type row with TypeId 1; the join
                    // yields one entry per matching type row, so a company with two such rows is
                    // listed twice.
                    var companies = db.Companies.Join(db.Company2CompanyTypes, a => a.CompanyId, b => b.CompanyId, (a, b) => new { a, b }).
                        Where(pair => pair.a.DeletionStateCode == 0 && pair.b.TypeId == 1).
                        Select(pair => pair.a);
                    // Enumerating runs the query on the open context; the pinyin helpers run per
                    // row in memory.
                    foreach (var company in companies)
                    {
                        Mellatec.Api.Domain.Admin.Company c = new Mellatec.Api.Domain.Admin.Company();
                        c.CompanyId = company.CompanyId;
                        c.CompanyName = company.CnName;
                        c.AllPinYin = GetPinyin(company.CnName);
                        c.FirstPinYin = GetFirstPinyin(company.CnName);
                        c.OnePinYin = GetOnePinyin(company.CnName);
                        companyLists.Add(c);
                    }

                    response.CompanyList = companyLists;
                }
            }
            catch (Exception ex)
            {
                return Mellatec.Portal.ApiClient.Helpers.ApiUtils.FollowException<GetCompanyResponse>(ex);
            }
            return response;
        }

        /// <summary>
        /// Signs in one express package by its number. An existing owned order is updated in place;
        /// otherwise a recent transport package or, failing that, a new ownerless order is used.
        /// The type name and id returned in the response record which of the three paths ran.
        /// </summary>
        public SignForPackageResponse SignForPackage(long companyId, string expressNo, int warehouseId, string language, long userId, string userName)
        {
            var result = new SignForPackageResponse();
            try
            {
                Mellatec.Wms.Contracts.IStorageService srv = Mellatec.Kernel.GetService<Mellatec.Wms.Contracts.IStorageService>();
                Mellatec.Server.Services.Contracts.IThirdStorageService iThird = Mellatec.Kernel.GetService<Mellatec.Server.Services.Contracts.IThirdStorageService>();
                // Defaults describe the ownerless case; the transport-package and owned paths
                // overwrite both.
                string typeName = "无主包裹";
                byte typeId = 0;
                using (var db = new Mellatec.Data.SqlClient.ErpEntities())
                {
                    //检查是否需要拒签
                    var refusedPackage = db.LogisticsRefusedPackages.FirstOrDefault(p => p.ExpressNo == expressNo);
                    if (refusedPackage != null)
                    {
                        // A refused express number blocks sign-in before any order lookup or
                        // creation.
                        throw new Exception($"该快递单号：{expressNo}需要拒签，请勿签收进入系统");
                    }

                    Guid expressUnique = Guid.Empty;
                    var order = db.ExpressOrders.FirstOrDefault(o => o.ExpressNo == expressNo && o.DeletionStateCode == 0);
                    List<Mellatec.Data.SqlClient.PurchaseItem> purchaseItemList = new List<Mellatec.Data.SqlClient.PurchaseItem>();
                    if (order == null)
                    {

                        // Only transport packages created in the last two months are matched;
                        // older ones fall through to the ownerless path.
                        var limteDate = DateTime.Now.AddMonths(-2);
                        var transportpackage = db.TransportPackages.FirstOrDefault(o=>o.ExpressNo == expressNo && o.DeletionStateCode==0 && o.CreatedOn >= limteDate);
                        //在国内转运包裹

                        if (transportpackage != null)
                        {
                            if (!string.IsNullOrEmpty(transportpackage.CustomerCode))
                            {
                                CheckRefuseCode(transportpackage.CustomerCode);
                            }
                            // Only a package still in Init status may be signed here; any later
                            // status means it was already taken in.
                            if (transportpackage.TransportPackageStatuId != (byte)Mellatec.MagicNumbers.TransportPackageStatu.Init)
                            {
                                //数据中如果存在(非PDA扫进来的)后续再来扫  提示已经存在运包裹中
                                throw new Exception($"包裹{expressNo},在转运包裹中已存在，请勿重复签收");
                            }
                            // The created order is attached to the same context, so its changes
                            // and the transport package updates below are saved together by the
                            // single SaveChanges.
                            order = iThird.CreateExpressOrderByTransportPackage(db, expressNo, companyId, warehouseId, (byte)Mellatec.MagicNumbers.ExpressOrderStatu.SignInOn, (byte)Mellatec.MagicNumbers.PackageReceiveFreightMode.OnlyFreightCodeChargeFreight, 0, null, null, 1, 0);
                            if (order == null)
                            {
                                throw new Exception($"转运包裹：{expressNo} 包裹已删除，请重新扫描");
                            }
                            order.IsOnLocation = true;
                            transportpackage.ExpressCompanyId = companyId;
                            // The transport package status field is set from the ExpressOrderStatu
                            // enum, not from TransportPackageStatu.
                            transportpackage.TransportPackageStatuId = (byte)Mellatec.MagicNumbers.ExpressOrderStatu.SignInOn;
                            order.CustomerCode = transportpackage.CustomerCode;
                            transportpackage.ChinaSignInOn = DateTime.Now;
                            typeName = "转运包裹";
                            typeId = 4;

                            expressUnique = order.UniqueId;
                        }
                        else
                        {
                            order = srv.CreateOwnerlessExpressOrder(db, companyId, expressNo, warehouseId, (byte)Mellatec.MagicNumbers.ExpressOrderStatu.SignInOn, (byte)Mellatec.MagicNumbers.PackageReceiveFreightMode.OnlyBoxCodeChargeFreight, 0, null, null, 1, 0);
                            order.IsOnLocation = true;
                            typeName = "无主包裹";
                            typeId = 0;

                            expressUnique = order.UniqueId;
                        }
                    }
                    else
                    {
                        //检查状态
                        if (order.ExpressOrderStatuId == (byte)Mellatec.MagicNumbers.ExpressOrderStatu.SignInOn || order.SignInOn.HasValue)
                        {
                            throw new Mellatec.MellatecException((int)Mellatec.StatusCode.ArgumentException,
                                (int)Mellatec.Pages.Packages_Express, (int)Packages_Express.MellatecBoxInfo.No4, language, new object[] { order.ExpressNo, order.SignInOn, order.SignInByName });
                        }

                        if (!string.IsNullOrEmpty(order.CustomerCode))
                        {
                            CheckRefuseCode(order.CustomerCode);
                        }
                        // An order linked to purchase items whose quantities add up to zero is
                        // refused; an order with no links passes.
                        if (order.ExpressOrders2PurchaseItems.Count() > 0)
                        {
                            if (order.ExpressOrders2PurchaseItems.Sum(p => p.Quantity) == 0)
                            {
                                throw new Exception($"包裹：{expressNo}，发货数量为0，请联系买手：{order.PurchasedByName}处理。");
                            }
                        }
                        //已经签收的无法
                        if (order.SignInOn.HasValue || order.SignInById.HasValue)
                        {
                            if (order.ExpressOrderStatuId != (byte)MagicNumbers.ExpressOrderStatu.Pending)
                            {
                                throw new MellatecException((int)StatusCode.ArgumentException, (int)Pages.Packages_Express, (int)Packages_Express.MellatecBoxInfo.No4, language, new object[] { order.ExpressNo, order.SignInOn, order.SignInByName });
                            }
                            else
                            {
                                throw new Exception("该包裹已经签收，请勿重复签收");
                            }
                        }

                        #region 设置包裹状态
                        order.SignInById = userId;
                        order.SignInOn = DateTime.Now;
                        order.SignInByName = userName;
                        order.ExpressOrderStatuId = (byte)(MagicNumbers.ExpressOrderStatu.SignInOn);

                        // Signing in resets freight to zero RMB, one box and box-code freight
                        // mode, whatever the order held before.
                        order.PackageReceiveFreightModeId = (byte)MagicNumbers.PackageReceiveFreightMode.OnlyBoxCodeChargeFreight;
                        order.FreightAmount = 0;
                        order.FreightCurrency = "RMB";
                        order.SignInBoxCount = 1;

                        order.ModifiedById = userId;
                        order.ModifiedOn = DateTime.Now;
                        order.ModifiedByName = userName;
                        order.QCLastModifiedById = userId;
                        order.QCLastModifiedByName = userName;
                        order.QCLastModifiedOn = DateTime.Now;
                        order.IsOnLocation = true;

                        // When the company changes, the old company id is written to Remark,
                        // replacing any earlier remark; a warehouse change is then appended to
                        // that text.
                        if (order.ExpressCompanyId != companyId)
                        {
                            order.Remark = "老CompanyId" + order.ExpressCompanyId;
                        }
                        order.ExpressCompanyId = companyId;
                        if (order.WarehouseId != warehouseId)
                        {
                            order.Remark = order.Remark + "同步wareID:" + order.WarehouseId + "新wareID:" + warehouseId;
                            order.WarehouseId = warehouseId;
                        }
                        #endregion
                        typeName = "有主包裹";
                        typeId = 1;

                        expressUnique = order.UniqueId;
                        //获明细表加载数据 purchaseItemList
                        var purchaseItems = db.PurchaseItems.Join(db.ExpressOrders2PurchaseItems, a => a.PurchaseItemId, b => b.PurchaseItemId, (a, b) => new
                        { a, b }).Where(pair => pair.b.ExpressOrderId == order.ExpressOrderId).Select(pair => pair.a)
                        .ToList();
                        // Collects the linked purchase items for the status update that runs after
                        // a successful save; Contains compares entity references, so a purchase
                        // item reached through two links is kept once.
                        if (purchaseItems.Count()>0)
                        {
                            foreach (var item in purchaseItems)
                            {
                                if (!purchaseItemList.Contains(item))
                                {
                                    purchaseItemList.Add(item);
                                }
                            }
                        }
                    }

                    // Each path sets expressUnique from its order, so this fires only if a created
                    // order has an empty UniqueId.
                    if (expressUnique == Guid.Empty)
                    {
                        throw new Exception("签收失败");
                    }
                    // A save that affects no rows leaves the response fields unset and returns it
                    // without an error.
                    if (db.SaveChanges() > 0)
                    {
                        result.ExpressNo = order.ExpressNo;
                        // Reads SignInOn without a null check; on the two creation paths its value
                        // comes from the order the service created.
                        result.SignInOn = order.SignInOn.Value;
                        result.OwnerType = typeName;
                        result.OwnerTypeId = typeId;
                        // The sign-in is already committed here, so the purchase item status
                        // update cannot undo it; UpdateOrderItem's returned task is not awaited,
                        // and the empty catch absorbs anything thrown synchronously.
                        try
                        {
                            if(purchaseItemList.Count()>0)
                            UpdateOrderItem(purchaseItemList);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (Exception ex)
            {                
                // Only the message is kept. The MellatecException type and the stack trace are
                // lost.
                throw new Exception(ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Queues a sign-in scan record instead of writing it to the database; the only database
        /// access is the duplicate check on PackageSignRecords.
        /// </summary>
        public SignForPackageResponse SignExpressNoRecord(long companyId, string expressNo, int warehouseId, string language, long userId, string userName)
        {
            var result = new SignForPackageResponse();
            bool isRecord = false;
            try
            {
                using (var db = new Mellatec.Data.SqlClient.ErpEntities())
                {
                    // Duplicates are matched by express number and company together, so the same
                    // number under another company is accepted.
                    var model = db.PackageSignRecords.FirstOrDefault(p => p.ExpressNo == expressNo && p.CompanyId == companyId);
                    if (model != null)
                    {
                        // Set before throwing so the catch block can tell a duplicate apart from
                        // other failures.
                        isRecord = true;
                        throw new Exception("重复添加");
                    }
                }
                Mellatec.Api.Domain.Express.SignPackageRecord signRecord = new Mellatec.Api.Domain.Express.SignPackageRecord
                {
                    WarehouseId = warehouseId,
                    CompanyId = companyId,
                    ExpressNo = expressNo,
                    UserId = userId,
                    UserName = userName,
                    OperationTime = DateTime.UtcNow.AddHours(8)
                };

                Mellatec.Server.Services.Contracts.ICenterCacheService iCenterCacheService = Mellatec.Kernel.GetService<Mellatec.Server.Services.Contracts.ICenterCacheService>();
                // Pushes the record onto the SignPackageRecord list in the central cache.
                iCenterCacheService.LPush("SignPackageRecord", signRecord);
                result.TipCode = (byte)Mellatec.MagicNumbers.SignExpressNoRecordStatu.success;
            }
            catch (Exception ex)
            {
                result = Mellatec.Portal.ApiClient.Helpers.ApiUtils.FollowException<SignForPackageResponse>(ex);
                // When FollowException leaves TipCode at 0, the code becomes fail, or exist for
                // the duplicate case; a nonzero TipCode set by FollowException is kept.
                if (result.TipCode == 0)
                {
                    result.TipCode = (byte)Mellatec.MagicNumbers.SignExpressNoRecordStatu.fail;
                    if (isRecord)
                    {
                        result.TipCode = (byte)Mellatec.MagicNumbers.SignExpressNoRecordStatu.exist;
                    }
                }
            }


            return result;
        }

        /// <summary>
        /// Hands the collected purchase items to the order status service as a Sign step. The
        /// method contains no await, so the service call runs synchronously inside the caller's try
        /// block and the returned task is already complete.
        /// </summary>
        private async Task UpdateOrderItem(List<Mellatec.Data.SqlClient.PurchaseItem> purchaseItemList)
        {
            Mellatec.Server.Services.Contracts.IOrderStatusService updateOrderItemStatusService = Mellatec.Kernel.GetService<Mellatec.Server.Services.Contracts.IOrderStatusService>();
            updateOrderItemStatusService.UpdateOrderStatus(purchaseItemList, Mellatec.Api.Enums.StockOperationStep.Sign);
        }

        /// <summary>
        /// Builds a full pinyin string by joining each character's reading without its trailing
        /// tone digit. A character the converter rejects, such as a Latin letter or digit, is
        /// copied as is through the catch. Example: for "A中", "A" is kept and a reading such as
        /// ZHONG1 adds ZHONG, giving AZHONG.
        /// </summary>
        public static string GetPinyin(string str)
        {
            string strPinyin = string.Empty;
            foreach (char obj in str)
            {
                try
                {
                    string str1 = "";
                    Microsoft.International.Converters.PinYinConverter.ChineseChar chineseChar = new Microsoft.International.Converters.PinYinConverter.ChineseChar(obj);
                    // For a character with more than one reading, the second reading is used
                    // instead of the first.
                    if (chineseChar.PinyinCount > 1 && chineseChar.Pinyins[1] != null)
                        str1 = chineseChar.Pinyins[1].ToString();
                    else
                        str1 = chineseChar.Pinyins[0].ToString();
                    strPinyin += str1.Substring(0, str1.Length - 1);
                }
                catch
                {
                    strPinyin += obj.ToString();
                }
            }
            return strPinyin;
        }

        /// <summary>
        /// Takes the first letter of each character's first reading; non-convertible characters are
        /// copied unchanged, so the result has one character per input character.
        /// </summary>
        public static string GetFirstPinyin(string str)
        {
            string strPinyin = string.Empty;
            foreach (char obj in str)
            {
                try
                {
                    Microsoft.International.Converters.PinYinConverter.ChineseChar chineseChar = new Microsoft.International.Converters.PinYinConverter.ChineseChar(obj);
                    string s = chineseChar.Pinyins[0].ToString();
                    strPinyin += s.Substring(0, 1);
                }
                catch
                {
                    strPinyin += obj.ToString();
                }
            }
            return strPinyin;
        }

        /// <summary>
        /// Returns only the first letter of the first character's reading; later characters are
        /// counted but never converted. Example: a name starting with a Chinese character gives one
        /// capital letter, while "X广" gives X because the conversion of X throws before the check
        /// below.
        /// </summary>
        public static string GetOnePinyin(string str)
        {
            string strPinyin = string.Empty;
            int num = 0;
            foreach (char obj in str)
            {
                if (num < 1)
                {
                    try
                    {
                        Microsoft.International.Converters.PinYinConverter.ChineseChar chineseChar = new Microsoft.International.Converters.PinYinConverter.ChineseChar(obj);
                        string s = chineseChar.Pinyins[0].ToString();
                        strPinyin += s.Substring(0, 1);
                        // Replaces the letter with G whenever the whole name contains 广 anywhere,
                        // not just in first position, but only after the first character converted
                        // successfully.
                        if (str.Contains('广'))
                        {
                            strPinyin = "G";
                        }

                    }
                    catch
                    {
                        strPinyin += obj.ToString();
                    }
                }

                num++;
            }
            return strPinyin;
        }

    }
}
