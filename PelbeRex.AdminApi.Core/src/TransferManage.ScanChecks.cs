
/*
 * Supplies the transfer-management screens with a localized date-type picker, a per-user warehouse
 * list cached until midnight, and the private checks and writes used when a transfer card is
 * scanned. BaseCheck runs up to three checks in a fixed order: confirmed receipt (optional), a
 * transfer sign record via collectMethod, and no existing NormalDan card record for the storage.
 * InsertStockOut2CardRecord stages a link row and updates the matching transfer sign record on the
 * caller's ErpEntities, so nothing persists until the caller saves that context.
 * GetLogisticsDetail opens its own context and resolves a box serial number to link-record ids.
 */
using Mellatec;
using Mellatec.Api;
using Mellatec.Api.Domain;
using Mellatec.Api.Domain.Common;
using Mellatec.Api.Enums;
using Mellatec.Data.SqlClient;
using Mellatec.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using PelbeRex.Wms.Services;
using Mellatec.Server.Services;
using Mellatec.Server.Services.Contracts;
namespace PelbeRex.AdminApi.Core
{
    public partial class TransferManage
    {
        // 运营数据类型
        public List<CommonKeyValueWithSelected<int>> GetDateTypeList(string language)
        {
            // Value 1 (creation date) is preselected. A language of "EN" or "KH" picks that text,
            // and any other value, including null, falls back to Chinese.
            var data = new List<CommonKeyValueWithSelected<int>>();
            data.Add(new CommonKeyValueWithSelected<int>()
            {
                DisplayName = language == "EN" ? "Creation Date" : (language == "KH" ? "កាលបរិច្ឆេទ​បង្កើត" : "创建日期"),
                Value = 1,
                DefaultSelect = true,
            });
            data.Add(new CommonKeyValueWithSelected<int>()
            {
                DisplayName = language == "EN" ? "Deduction Date" : (language == "KH" ? "កាលបរិច្ឆេទការបង់ប្រាក់" : "扣费日期"),
                Value = 2,
            });
            data.Add(new CommonKeyValueWithSelected<int>()
            {
                DisplayName = language == "EN" ? "Delivery Date" : (language == "KH" ? "កាលបរិច្ឆេទ​ដឹកជញ្ជូន" : "发货日期"),
                Value = 3,
            });
            return data;
        }

        public List<Mellatec.Api.Domain.Warehouse> GetUserWarehouses(Int64 userId = 0)
        {
            // The key is per user. The default userId of 0 gives the key "0WarehousesNew".
            string key = userId.ToString() + "WarehousesNew";

            // The stored procedure runs only on a cache miss. Otherwise the cached list is
            // returned as is, even if warehouse data has since changed.
            if (!iCenterCacheservice.Contains(key))
            {
                System.Data.DataTable dt = DB.GetData(Mellatec.Data.SqlClient.DB.DataBase.Erp, "dbo.GetAdminUserWarehouse", new System.Data.SqlClient.SqlParameter("@UserId", userId));

                List<Mellatec.Api.Domain.Warehouse> models = new List<Mellatec.Api.Domain.Warehouse>();
                // A list is cached only when the procedure returns rows. With zero rows nothing is
                // stored, so the next call queries the database again.
                if (dt.Rows.Count > 0)
                {
                    foreach (System.Data.DataRowView dr in dt.DefaultView)
                    {
                        models.Add(new Mellatec.Api.Domain.Warehouse()
                        {
                            WarehouseId = Int64.Parse(dr["WarehouseId"].ToString()),
                            UniqueId = (System.Guid)(dr["UniqueId"]),
                            WarehouseName = dr["WareHouseName"].ToString(),
                            WarehouseEnName = dr["WarehouseEnName"].ToString(),
                            WarehouseKhName = dr["WarehouseKhName"].ToString(),
                            IsAbroad = (bool)dr["IsAbroad"],
                            IsForTest = (bool)(dr["IsForTest"]),
                            IsNative = (bool)(dr["IsNative"]),
                            IsAgent = (bool)(dr["IsAgent"]),
                            IsFenCang = (bool)(dr["IsFenCang"]),
                            IsZongCang = (bool)(dr["IsZongCang"]),
                            IsAbroadFenCang = (bool)(dr["IsAbroadFenCang"]),
                            IsAbroadZongCang = (bool)(dr["IsAbroadZongCang"]),
                            Mobile = dr["Mobile"].ToString(),
                            SortOrder = Int64.Parse(dr["SortOrder"].ToString()),
                            WarehouseTypeId = byte.Parse(dr["WarehouseTypeId"].ToString())
                        });
                    }
                    // The entry expires at the start of tomorrow. A list cached at 15:00 today is
                    // dropped at 00:00, so every load lasts only until the end of the day it was
                    // made.
                    iCenterCacheservice.SetObject(key, models, new DateTime?(DateTime.Today.AddDays(1)));
                }
            }

            return iCenterCacheservice.GetObject<List<Mellatec.Api.Domain.Warehouse>>(key);
        }

        private bool CheckIsExistByCarRecord(ErpEntities db, Byte typeId, int targetId, Guid bussinessId)
        {
            // A link counts only if it is not deleted and joins to a FengcangYunDan card record
            // whose target warehouse is targetId.
            var lnq = from a in db.StockOutCollect2AbroadCardRecords
                      join b in db.AbroadStockOutCardRecords
                      on a.RecordId equals b.UniqueId
                      where a.CollectUniqueId == bussinessId
                      && a.TypeId == typeId
                      && b.TargetWarehouseId == targetId
                      && b.CardTypeId == (Byte)CardType.FengcangYunDan
                      && a.DeletionStateCode == (Byte)DeletionStateCode.NormalState
                      select a;
            return lnq.FirstOrDefault() != null;
        }

        /// <summary>
        /// 取消中转验证
        /// </summary>
        /// <param name="db"></param>
        /// <param name="businessTypeId"></param>
        /// <param name="businessId"></param>
        /// <param name="storageId"></param>
        /// <param name="targetId"></param>
        /// <param name="targetStorageId"></param>
        /// <param name="mapCollectUniqueId"></param>
        private void BaseCheck(ErpEntities db, byte businessTypeId, Guid businessId, long storageId, int targetId, long targetStorageId, Guid? mapCollectUniqueId, bool needCheckReceive = true)
        {

            // Callers pass false to skip the receipt check and go straight to the sign and
            // duplicate checks.
            if (needCheckReceive)
            {
                // The receipt is looked up by mapCollectUniqueId, not businessId. It must already
                // have a RecordId to count as confirmed.
                var receive = db.StockOutCollect2ReceiveRecords.FirstOrDefault(m => m.CollectUniqueId == mapCollectUniqueId && m.RecordId != null);
                if (receive == null)
                {
                    throw new MellatecException("还未进行确认收货，操作失败");
                }
            }

            // This runs after the receipt check, so an unreceived item reports the receipt error
            // first.
            if (collectMethod.CheckTransferSignRecordByBusinessUniqueId(db, businessId, CardType.FengcangYunDan, targetId) == false)
            {
                throw new MellatecException("未操作中转签收，无法操作");
            }

            // The duplicate check comes last. A repeated scan therefore fails here only after
            // receipt and sign have passed.
            if (this.CheckIsExistByOrderNo(db, businessTypeId, storageId, businessId))
            {
                throw new MellatecException("已存在,请勿重复扫描");
            }


        }

        private bool CheckIsExistByOrderNo(ErpEntities db, Byte typeId, long storageId, Guid bussinessId)
        {
            // This differs from CheckIsExistByCarRecord in two ways: it matches the card record's
            // StorageId rather than its target warehouse, and it requires the NormalDan card type.
            var lnq = from a in db.StockOutCollect2AbroadCardRecords
                      join b in db.AbroadStockOutCardRecords
                      on a.RecordId equals b.UniqueId
                      where a.CollectUniqueId == bussinessId
                      && a.TypeId == typeId
                      && b.StorageId == storageId
                      && b.CardTypeId == (Byte)CardType.NormalDan
                      select a;
            return lnq.FirstOrDefault() != null;
        }

        private void InsertStockOut2CardRecord(ErpEntities db, Guid recordId, Guid businessId, byte typeId, string deviceId, CardType CarType)
        {
            // One timestamp fills both the created and modified fields, so a new row has equal
            // values.
            var now = System.DateTime.Now;
            db.StockOutCollect2AbroadCardRecords.AddObject(new StockOutCollect2AbroadCardRecords
            {
                UniqueId = Guid.NewGuid(),
                RecordId = recordId,
                CollectUniqueId = businessId,
                CreatedById = _user.UserId,
                CreatedByName = _user.NativeName,
                CreatedOn = now,
                ModifiedById = _user.UserId,
                ModifiedByName = _user.NativeName,
                ModifiedOn = now,
                DeletionStateCode = (byte)DeletionStateCode.NormalState,
                TypeId = typeId,
                DeviceId = deviceId
            });
            // Only the first non-deleted sign record for this business id and card type is marked
            // as operated. If none exists, the link row is still added.
            var TranSignInfo = db.TransferSignRecords.FirstOrDefault(p => p.DeletionStateCode == false && p.BusinessUniqueId == businessId && p.CarTypeEnumValue == (byte)CarType);
            if (TranSignInfo!=null)
            {
                TranSignInfo.StatusEnumValue = (byte)TransferSignStatus.OpratedCar;
            }
        }

        protected IReadOnlyList<Guid> GetLogisticsDetail(Guid main, string BoxNo)
        {
            // The context is disposed when the method returns. ToList forces the query to run
            // before that happens.
            using var db = new ErpEntities();
            // This query is not run on its own. It becomes a subquery inside the Contains filter
            // below.
            var logisticsIds = db.StockInOrderPrintBoxDetails.Where(m => m.BoxSerialNo == BoxNo).Select(m => m.UniqueId);
            // The result holds the ids of the link rows, not the box detail ids. Only non-deleted
            // FengcangYunDan links under the main record are returned.
            return db.StockOutCollect2AbroadCardRecords
            .Where(m => m.DeletionStateCode == (byte)DeletionStateCode.NormalState
            && m.RecordId == main
            && m.TypeId == (byte)StockInTypes.FengcangYunDan
            && logisticsIds.Contains(m.CollectUniqueId))
            .Select(m => m.UniqueId).ToList();
        }

    }
}
