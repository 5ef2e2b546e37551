/*
 * Decides how a transfer started from a storage area is carried out: which CardType applies, which
 * storage area the goods go to, and which warehouse that target lies in. GetCarType loads every
 * active storage-to-ability mapping, reads the abilities of the source storage, and branches on
 * ability values, warehouse 6 and the caller's flags. It returns the type and writes the target
 * storage to an out parameter. GetTargetWarehouse then turns that type and target storage into a
 * warehouse id. The static helpers are shared by every instance, and the nested DTOs only carry
 * row data.
 */
namespace PelbeRex.AdminApi.Core
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Mellatec;
    using Mellatec.Api;
    using Mellatec.Api.Enums;
    using Mellatec.Api.Request.Admin.Transfer;
    using Mellatec.Api.Response;
    using Mellatec.Api.Response.Admin;
    using Mellatec.Data.Passport.SqlClient;
    using Mellatec.Data.SqlClient;
    using Mellatec.Portal.ApiClient;
    using Mellatec.Server.Services.Contracts;
    using PelbeRex.Wms.Services;
    using PelbeRex.Wms.Core;

    public partial class TransferManage
    {
        /// <summary>
        /// Static fields are created once for the type and shared by all TransferManage instances
        /// and by every part of this partial class.
        /// </summary>
        private static ICenterCacheService iCenterCacheservice = Kernel.GetService<ICenterCacheService>();

        private static PublicMethod publicMethod = new PublicMethod();

        private static CalculateCollectBoxFreightAsync collectMethod = new CalculateCollectBoxFreightAsync();

        private static PelbeRex.Wms.Services.ExpressService expressService = new PelbeRex.Wms.Services.ExpressService();

        /// <summary>
        /// Kept next to GetCarType, which supersedes it; unlike the newer method, this one accepts
        /// a source with ability 5 as a normal branch instead of rejecting it.
        /// </summary>
        [Obsolete("废弃")]
        private CardType? GetCarType_Old(long storageId, int warehouseId, out long targetStorageId, bool IsDeliveryHome = false)
        {
            // The out value has to be set before any early return, so callers get 0 whenever no
            // branch picks a target storage.
            targetStorageId = 0;

            CardType? tempCarType = null;

            List<StoragesMapAbility> userStorageMapList = null;
            using (var db = new ErpEntities())
            {
                // Loads the mappings of every storage, not just the source, because each later
                // target lookup searches the whole list by ability value.
                userStorageMapList = db.StoragesMapAbilities.Where(p => !p.DeletionStateCode).ToList();

                if (userStorageMapList == null || userStorageMapList.Count() == 0)
                {
                    return tempCarType;
                }
            }

            // This is a deferred query, so each Count or Contains call below enumerates the
            // in-memory list again.
            var storageAbilityEnumValues = userStorageMapList.Where(p => p.StorageId == storageId)
                .Select(m => m.StorageAbilityEnumValue);

            if (storageAbilityEnumValues == null || storageAbilityEnumValues.Count() == 0)
            {
                return tempCarType;
            }

            var isComputeTransit = publicMethod.IsOtherAgentWarehouse(warehouseId);
            // The flag is true for a warehouse that is neither another agent's nor 6, or for an
            // agent warehouse that also passes IsJinBianAgentWarehouse. Example: warehouse 6 that
            // is not an agent warehouse gives false.
            var isHideStorageAndComputeTransit = (!isComputeTransit && warehouseId != 6)
                || (isComputeTransit && publicMethod.IsJinBianAgentWarehouse(warehouseId));

            // 库区有分拨库区职责
            if (storageAbilityEnumValues.Contains(10))
            {
                //金边仓只能立刻分拨
                if (isHideStorageAndComputeTransit)
                {
                    tempCarType = CardType.立刻分拨;
                }
                else
                {
                    tempCarType = CardType.中转移库;

                    if (warehouseId == 6)
                    {
                        if (IsDeliveryHome)
                        {
                            //提货仓的货派回家，需要先移库到备件库
                            targetStorageId = userStorageMapList.FirstOrDefault(m => m.StorageAbilityEnumValue == 2)?.StorageId ?? throw new MellatecException("未配置B库区移库权限");
                        }
                        else
                        {
                            //提货仓的货正常件
                            targetStorageId = userStorageMapList.FirstOrDefault(m => m.StorageAbilityEnumValue == 1)?.StorageId ?? throw new MellatecException("未配置A库区移库权限");
                        }
                    }
                    else
                    {
                        //其他仓发起移库，需要到达出口
                        targetStorageId = userStorageMapList.FirstOrDefault(m => m.StorageAbilityEnumValue == 2)?.StorageId ?? throw new MellatecException("未配置B库区移库权限");
                    }
                }
            }
            // 包含中转库区或提货仓的发货库区
            else if (storageAbilityEnumValues.Contains(5))
            {
                // 如果目标仓是金边仓，并且分拨权限停用，则发起中转
                // 如果自己是提货仓的派回家，也是发起中转
                if ((!isComputeTransit && !IsDeliveryHome) || (isComputeTransit && (!publicMethod.IsJinBianAgentWarehouse(warehouseId) || IsDeliveryHome)))
                {
                    // This value can be replaced by the second check below. If neither check
                    // matches, the method returns null with a target of 0.
                    tempCarType = CardType.中转移库;
                }

                // 虚拟仓发货且没有分拨、中转权限，则是发起中转
                //提货仓发起分拨到非金边非虚拟仓外

                if (warehouseId == 6 || ((isHideStorageAndComputeTransit && storageAbilityEnumValues.Contains(2)) && !IsDeliveryHome))
                {
                    // 金边仓并且有B权限发起的分拨是中转分拨
                    tempCarType = CardType.立刻分拨;
                    if (warehouseId == 6)
                    {
                        IsDeliveryHome = true;
                        //提货仓的货正常件
                        targetStorageId = userStorageMapList.FirstOrDefault(m => m.StorageAbilityEnumValue == 1)?.StorageId ?? throw new MellatecException("未配置A库区移库权限");

                    }
                    else
                    {
                        targetStorageId = userStorageMapList.FirstOrDefault(m => m.StorageAbilityEnumValue == 10)?.StorageId ?? throw new MellatecException("未配置分拨权限");
                    }
                }
            }
            //没有BCP库区职责
            else
            {
                // A source with neither ability 10 nor 5 always gets 立刻分拨; only the target storage
                // depends on the warehouse.
                tempCarType = CardType.立刻分拨;
                // 虚拟仓属于特殊情况
                if (isHideStorageAndComputeTransit)
                {
                    targetStorageId = userStorageMapList.FirstOrDefault(m => m.StorageAbilityEnumValue == 10)?.StorageId ?? throw new MellatecException("未配置分拨权限");
                }
                else if (warehouseId == 6)
                {
                    if (storageAbilityEnumValues.Contains(1))
                    {
                        throw new MellatecException("提货仓是总站的货无法从A库区发起移库");
                    }
                    else
                    {
                        //提货仓的货正常件
                        targetStorageId = userStorageMapList.FirstOrDefault(m => m.StorageAbilityEnumValue == 1)?.StorageId ?? throw new MellatecException("未配置A库区移库权限");
                    }
                }
                else
                {
                    targetStorageId = userStorageMapList.FirstOrDefault(m => m.StorageAbilityEnumValue == 5)?.StorageId ?? throw new MellatecException("未配置中转权限");
                }
            }

            // The result is null when there were no mappings, the source had none, or the
            // ability-5 branch matched neither check.
            return tempCarType;
        }

        /// <summary>
        /// 获取中转目标仓库和车辆类型
        /// </summary>
        /// <param name="storageId"></param>
        /// <param name="warehouseId"></param>
        /// <param name="targetStorageId"></param>
        /// <param name="IsDeliveryHome"></param>
        /// <returns></returns>
        private CardType? GetCarType(long storageId, int warehouseId, out long targetStorageId, bool IsDeliveryHome = false, bool IsSpecial = false)
        {
            targetStorageId = 0;

            CardType? tempCarType = null;

            List<StoragesMapAbility> userStorageMapList = null;
            using (var db = new ErpEntities())
            {
                // 获取当前库区职责信息
                userStorageMapList = db.StoragesMapAbilities.Where(p => !p.DeletionStateCode).ToList();

                if (userStorageMapList == null || userStorageMapList.Count() == 0)
                {
                    return tempCarType;
                }
            }

            var storageAbilityEnumValues = userStorageMapList.Where(p => p.StorageId == storageId)
                .Select(m => m.StorageAbilityEnumValue);

            if (storageAbilityEnumValues == null || storageAbilityEnumValues.Count() == 0)
            {
                return tempCarType;
            }

            // Ability 5 is rejected outright here. The exception stops the transfer before any
            // type is chosen.
            if (storageAbilityEnumValues.Contains(5))
            {
                throw new MellatecException("当前库区职责已停用，请勿使用当前库区操作");
            }

            var isComputeTransit = publicMethod.IsOtherAgentWarehouse(warehouseId);
            var isHideStorageAndComputeTransit = (!isComputeTransit && warehouseId != 6)
                || (isComputeTransit && publicMethod.IsJinBianAgentWarehouse(warehouseId));

            // 库区有分拨库区职责
            if (storageAbilityEnumValues.Contains(10))
            {
                //金边仓只能立刻分拨
                if (isHideStorageAndComputeTransit)
                {
                    // In this branch no target is looked up, so targetStorageId stays 0 and only
                    // the type is returned.
                    tempCarType = CardType.立刻分拨;
                }
                else if (warehouseId == 6)
                {
                    // 货非分派回家，要先到目标仓的中转区，如果下个仓特殊需要直接中转分拨
                    // 货派回家，则需要自动移库到定C区
                    if (IsDeliveryHome)
                    {
                        //提货仓的货派回家，需要先在提货仓移库到中转区
                        targetStorageId = userStorageMapList.FirstOrDefault(m => m.StorageAbilityEnumValue == 6)?.StorageId ?? throw new MellatecException("未配置外省中转权限");
                        // For warehouse 6 the delivery-home flag alone picks the branch: true
                        // moves the goods to the ability-6 storage as 中转移库, false sends them to
                        // the ability-1 storage as 中转分拨.
                        tempCarType = CardType.中转移库;
                    }
                    else
                    {
                        //提货仓的货正常件
                        targetStorageId = userStorageMapList.FirstOrDefault(m => m.StorageAbilityEnumValue == 1)?.StorageId ?? throw new MellatecException("未配置A库区移库权限");
                        tempCarType = CardType.中转分拨;
                    }
                }
                else
                {
                    //其他仓发起分拨，需要到达外省中转区，如果下个仓特殊需要直接派回家

                    targetStorageId = userStorageMapList.FirstOrDefault(m => m.StorageAbilityEnumValue == 6)?.StorageId ?? throw new MellatecException("未配置外省中转权限");
                    // This else is reached only for an agent warehouse that fails
                    // IsJinBianAgentWarehouse, because other non-6 warehouses set the flag above.
                    tempCarType = CardType.中转移库;
                }
            }
            // 包含特殊中转的发货库区
            else if (storageAbilityEnumValues.Contains(6))
            {
                // The type is fixed for the whole ability-6 branch. A target is set only when none
                // of the three conditions hold; for example, IsSpecial true leaves the target at
                // 0.
                tempCarType = CardType.中转移库;
                // 如果目标仓是金边仓，并且分拨权限停用，则发起中转
                // 如果是提货仓的派回家，也是发起特殊中转
                if (!(
                     (isComputeTransit && !publicMethod.IsJinBianAgentWarehouse(warehouseId))
                     || IsDeliveryHome
                     || IsSpecial)
                     )
                {
                    //只有提货仓发的货会走到这个分支，而且派回家的情况排除在外了
                    //发往总站，直接到达总站分拨区
                    targetStorageId = userStorageMapList.FirstOrDefault(m => m.StorageAbilityEnumValue == 10)?.StorageId ?? throw new MellatecException("未配置分拨权限");
                }
            }
            //没有BCP库区职责
            else
            {
                // Reached only when the source has none of abilities 10, 6 or 5. Both paths target
                // the first ability-10 storage with 立刻分拨, except that warehouse 6 with ability 1
                // throws.
                if (warehouseId == 6)
                {
                    if (storageAbilityEnumValues.Contains(1))
                    {
                        throw new MellatecException("提货仓是总站的货无法从A库区发起移库");
                    }
                    else
                    {
                        //提货仓其他库区的货
                        targetStorageId = userStorageMapList.FirstOrDefault(m => m.StorageAbilityEnumValue == 10)?.StorageId ?? throw new MellatecException("未配置分拨权限");
                        tempCarType = CardType.立刻分拨;
                    }
                }
                else
                {
                    // 其他仓从分拨区发起特殊件的需求，直接到达分拨区
                    targetStorageId = userStorageMapList.FirstOrDefault(m => m.StorageAbilityEnumValue == 10)?.StorageId ?? throw new MellatecException("未配置分拨权限");
                    tempCarType = CardType.立刻分拨;
                }


            }

            // Here null comes only from the early returns; a source with any mapping either gets a
            // type or throws.
            return tempCarType;
        }

        /// <summary>
        /// 获取中转要到达的目的仓库
        /// </summary>
        /// <param name="db"></param>
        /// <param name="tempCarType"></param>
        /// <param name="targetStorageId"></param>
        /// <param name="isSendDeliver"></param>
        /// <param name="signWarehouseId"></param>
        /// <returns></returns>
        private int? GetTargetWarehouse(ErpEntities db, CardType tempCarType, long targetStorageId, bool isSendDeliver = false, int signWarehouseId = 0)
        {

            // The checks run in order and each later match overwrites the earlier one. Priority is
            // isSendDeliver, then the warehouse of an ability-6 target, then 6. Example: type 立刻分拨
            // and a target with ability 6 in warehouse 3 gives 3. If isSendDeliver is also true
            // with signWarehouseId 8, the result is 8.
            int? warehouseId = null;
            // 目标库区有分拨能力，则目标仓可以直接发起分拨
            if (tempCarType == CardType.立刻分拨 ||
                db.StoragesMapAbilities.Any(p => p.StorageId == targetStorageId && p.StorageAbilityEnumValue == 10))
            {
                warehouseId = 6;
            }

            // This check queries the database again, separately from the ability-10 check, so a
            // target mapped to both abilities ends up with its own storage's warehouse.
            if (db.StoragesMapAbilities.Any(p => p.StorageId == targetStorageId && p.StorageAbilityEnumValue == 6))
            {
                // If the storage row is missing, this writes null even when the check above had
                // set 6.
                warehouseId = db.Storages.FirstOrDefault(m => m.StorageId == targetStorageId)?.WarehouseId;
            }

            if (isSendDeliver)
            {
                // With isSendDeliver true and no signWarehouseId passed, the default 0 is returned
                // rather than null.
                warehouseId = signWarehouseId;
            }

            return warehouseId;
        }

        /// <summary>
        /// Flat row for a transfer listing that pairs the sign (source) side with the target side
        /// and the business order fields.
        /// </summary>
        protected class DataSourceDto
        {
            public Guid UniqueId { get; set; }

            public Guid BusinessUniqueId { get; set; }

            public int RowSeqNo { get; set; }

            public int SignWarehouseId { get; set; }

            public string SignWarehouse { get; set; }

            public long SignStorageId { get; set; }

            public string StorageCode { get; set; }

            public int TargetWarehouseId { get; set; }

            public string TargetWarehouse { get; set; }

            /// <summary>
            /// Nullable because a row may have no target storage, matching the 0 or unset target
            /// cases above.
            /// </summary>
            public long? TargetStorageId { get; set; }

            public string TargetStorage { get; set; }

            public string BusinessOrderNo { get; set; }

            public string BusinessEnumText { get; set; }

            public int BusinessEnumValue { get; set; }

            public string CreatedByName { get; set; }

            public DateTime CreatedOn { get; set; }

            public long CreatedById { get; set; }

            /// <summary>
            /// Nullable byte so a row can lack a car type; CarTypeName holds its display text.
            /// </summary>
            public byte? CarType { get; set; }

            public string CarTypeName { get; set; }

            public bool IsAloneCreated { get; set; }

            public bool IsShare { get; set; }
            public string IsShareName { get; set; }
        }

        /// <summary>
        /// Per-box row for a loading list. IsMissing starts false and TipMessage starts with a
        /// fixed status text unless the caller sets them.
        /// </summary>
        protected class LogisticsListDto
        {
            public Guid BusinessUniqueId { get; set; }

            public bool IsMissing { get; set; } = false;
            public string BoxNo { get; set; }
            public string ChildOneNo { get; set; }
            public string ChildTwoNo { get; set; }
            public string TipMessage { get; set; } = "已装车";
        }
    }


}
