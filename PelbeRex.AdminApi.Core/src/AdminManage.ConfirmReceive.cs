/*
 * Confirms receipt of a collect box against an abroad receive record. It either attaches the box
 * to an existing record named by the request or creates a new record for it. Both paths find the
 * box by serial number and refuse it once a link row for it carries a record id. They then reuse
 * or add StockOutCollect2ReceiveRecords link rows: one for the box and each child box when it has
 * children, then one per source warehouse for customs-declaration boxes, or a single row for the
 * box. All changes go through one ErpEntities context and one SaveChanges call; any exception
 * becomes the response through ApiUtils.FollowException, and on success the detail comes from
 * GetAbroadReceiveRecordDetail.
 */
using System;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Mail;
using System.Xml;
using PelbeRex.Wms.Services;
using Newtonsoft.Json;
using Mellatec;
using Mellatec.Api.Constants;
using Mellatec.Api.Domain;
using Mellatec.Api.Request;
using Mellatec.Api.Request.Admin;
using Mellatec.Api.Response;
using Mellatec.Api.Response.Admin;
using Mellatec.Data.Apps.SqlClient;
using Mellatec.Data.Passport.SqlClient;
using Mellatec.Data.SqlClient;
using Mellatec.Portal.ApiClient;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Trace;
using PelbeRex.Wms.Core;
using Microsoft.SqlServer.Server;

namespace PelbeRex.AdminApi.Core
{
    /// <summary>
    /// 后台管理服务提供实现
    /// </summary>
    public partial class AdminManage
    {
        /// <summary>
        /// 确认揽收
        /// </summary>
        public AdminAbroadReceiveDetailResponse ConfirmReceive(AdminAbroadCollectBoxReceiveRequest req, long userId, string userName, string language)
        {
            // Holds the id passed to the detail lookup at the end. It is only read on the success
            // path, because every failure returns early from a catch block.
            var receiveId = string.Empty;

            // A non-empty RecordId selects the attach-to-existing-record path. An empty or null
            // one selects the path that creates a new record from the request's company, date,
            // weight and volume.
            if (!string.IsNullOrEmpty(req.RecordId))
            {
                try
                {
                    // The raw request string is kept as the id for the final detail lookup, since
                    // it has the same value as the parsed Guid below.
                    receiveId = req.RecordId;
                    // Guid.Parse throws FormatException on a malformed id. The catch below turns
                    // that into the returned response like any other failure.
                    Guid Id = Guid.Parse(req.RecordId);
                    using (var a = new ErpEntities())
                    {
                        // The record must already exist; error 162 otherwise. Its RecordId is what
                        // every link row below is pointed at.
                        AbroadReceiveRecord record = a.AbroadReceiveRecords.FirstOrDefault(p => p.RecordId == Id);
                        if (record == null)
                        {
                            throw new MellatecException(300, 255, 162, language);
                        }

                        // The box is matched by CollectSerialNo only; error 163 when no box has
                        // that serial.
                        var collect = a.StockOutCollectBoxes.FirstOrDefault(p => p.CollectSerialNo == req.CollectSerialNo);
                        if (collect == null)
                        {
                            throw new MellatecException(300, 255, 163, language);
                        }

                        // A box counts as already received when any of its link rows has a
                        // non-null RecordId, whichever record that is; error 167 then. Link rows
                        // with a null RecordId are allowed and are reused further down.
                        StockOutCollect2ReceiveRecords hasrecord = a.StockOutCollect2ReceiveRecords.FirstOrDefault(p => p.CollectUniqueId == collect.UniqueId && p.RecordId != null);
                        if (hasrecord != null)
                        {
                            throw new MellatecException(300, 255, 167, language);
                        }

                        // A box with a ParentId is rejected, so on this path only top-level boxes
                        // are attached and their children come along with them.
                        if (collect.ParentId != null)
                        {
                            //判断是否是子集包裹 同批次只允许操作 一个主包裹
                            var parentCollect = a.StockOutCollectBoxes.FirstOrDefault(p => p.UniqueId == collect.ParentId);
                            // The error carries the parent box's serial number as its extra
                            // argument.
                            throw new MellatecException(300, 255, 164, language, parentCollect.CollectSerialNo);
                        }

                        if (collect != null)
                        {
                            // Children are boxes whose ParentId equals this box's UniqueId. With
                            // no children this block is skipped, and the box's own link row comes
                            // from the warehouse steps below.
                            var collectChilds = a.StockOutCollectBoxes.Where(p => p.ParentId == collect.UniqueId).ToList();
                            if (collectChilds.Count() > 0)
                            {
                                // An existing link row for the parent box is reused by setting its
                                // RecordId. Otherwise a new one is added, so the parent ends up
                                // with a row pointing at this record either way.
                                var currentCo = a.StockOutCollect2ReceiveRecords.FirstOrDefault(p => p.CollectUniqueId == collect.UniqueId);
                                if (currentCo != null)
                                {
                                    currentCo.RecordId = record.RecordId;
                                }
                                else
                                {
                                    // Missing totals become 0, so the Weight and Voulme columns
                                    // always get a value. The target warehouse is copied from the
                                    // box as it stands, null included.
                                    var receiveco = new StockOutCollect2ReceiveRecords
                                    {
                                        UniqueId = Guid.NewGuid(),
                                        CollectUniqueId = collect.UniqueId,
                                        CTWOrderNo = collect.CTWOrderNo,
                                        RecordId = record.RecordId,
                                        Weight = collect.TotalWeight ?? 0,
                                        Voulme = collect.TotalVolume ?? 0,
                                        TargetWarehouseId = collect.TargetWarehouseId
                                    };
                                    a.StockOutCollect2ReceiveRecords.AddObject(receiveco);
                                }


                                // Each child gets the same treatment as the parent: its existing
                                // link row is re-pointed at this record, whatever record it
                                // pointed at before, or a new row is built from the child's own
                                // totals.
                                foreach (var otherco in collectChilds)
                                {
                                    var otherReceiveRecord = a.StockOutCollect2ReceiveRecords.FirstOrDefault(p => p.CollectUniqueId == otherco.UniqueId);
                                    if (otherReceiveRecord != null)
                                    {
                                        otherReceiveRecord.RecordId = record.RecordId;
                                    }
                                    else
                                    {
                                        var currentReceiveCo = new StockOutCollect2ReceiveRecords
                                        {
                                            UniqueId = Guid.NewGuid(),
                                            CollectUniqueId = otherco.UniqueId,
                                            CTWOrderNo = otherco.CTWOrderNo,
                                            RecordId = record.RecordId,
                                            Weight = otherco.TotalWeight ?? 0,
                                            Voulme = otherco.TotalVolume ?? 0,
                                            TargetWarehouseId = otherco.TargetWarehouseId
                                        };
                                        a.StockOutCollect2ReceiveRecords.AddObject(currentReceiveCo);
                                    }
                                }
                            }

                            //如果是多目的地 进行目的仓子表数据维护
                            var boxInternalFreightagent = a.StockOutBoxes.FirstOrDefault(p => p.CollectUniqueId == collect.UniqueId && p.TargetWarehouseId == null);
                            // Only a box of this collect with no target warehouse drives the rest.
                            // When none exists, no warehouse-level rows are touched, and a box
                            // without children then leaves nothing to save.
                            if (boxInternalFreightagent != null)
                            {
                                // The freight type is read from the first matching box only. It
                                // decides between one link row per source warehouse and a single
                                // row for the whole box.
                                if (boxInternalFreightagent.CalculateFreightTypeId == (int)EnumBoxFreightType.CustomsDeclaration)
                                {
                                    // The distinct WarehouseId values of the boxes without a
                                    // target warehouse give one link row each. For example, boxes
                                    // in warehouses 3, 3 and 5 yield the list {3, 5} and at most
                                    // two rows.
                                    var distinctWids = a.StockOutBoxes.Where(p => p.CollectUniqueId == collect.UniqueId && p.TargetWarehouseId == null).Select(p => p.WarehouseId).Distinct().ToList();
                                    if (distinctWids.Count() > 0)
                                    {
                                        foreach (var waId in distinctWids)
                                        {
                                            // The existing row is matched on the box plus a
                                            // TargetWarehouseId equal to the source warehouse id.
                                            // This query reads the database, so rows added earlier
                                            // in this call are not seen by it.
                                            var mutliTargetWhRecord = a.StockOutCollect2ReceiveRecords.FirstOrDefault(p => p.CollectUniqueId == collect.UniqueId && p.TargetWarehouseId == waId);
                                            if (mutliTargetWhRecord != null)
                                            {
                                                mutliTargetWhRecord.RecordId = record.RecordId;
                                            }
                                            else
                                            {
                                                // The boxes are re-queried with the same filters
                                                // plus this warehouse, so their totals cover only
                                                // the boxes counted for this warehouse id.
                                                var boxes = a.StockOutBoxes.Where(p => p.WarehouseId == waId && p.CollectUniqueId == collect.UniqueId && p.TargetWarehouseId == null).ToList();
                                                // Null box weights and volumes count as zero. For
                                                // example, weights 2.5 and null in warehouse 3 sum
                                                // to 2.5.
                                                var weight = boxes.Sum(p => p.AbroadBoxWeight ?? decimal.Zero);
                                                var volume = boxes.Sum(p => p.AbroadBoxVolume ?? decimal.Zero);

                                                // The new row's TargetWarehouseId is the source
                                                // warehouse id, which is the key the lookup above
                                                // matches on when this confirmation runs again.
                                                var receiveBox = new StockOutCollect2ReceiveRecords
                                                {
                                                    UniqueId = Guid.NewGuid(),
                                                    CollectUniqueId = collect.UniqueId,
                                                    CTWOrderNo = collect.CTWOrderNo,
                                                    RecordId = record.RecordId,
                                                    Weight = weight,
                                                    Voulme = volume,
                                                    TargetWarehouseId = waId
                                                };
                                                a.StockOutCollect2ReceiveRecords.AddObject(receiveBox);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // This match is on CollectUniqueId alone, in the database and
                                    // among the rows not yet saved, so it picks up the row the
                                    // parent-with-children step has just reused or added. In that
                                    // case no extra row is created for the collect box.
                                    var defaultWhRecord = a.StockOutCollect2ReceiveRecords.FirstOrDefault(p => p.CollectUniqueId == collect.UniqueId)
                                        ?? a.Set<StockOutCollect2ReceiveRecords>().Local.FirstOrDefault(p => p.CollectUniqueId == collect.UniqueId);
                                    // Whether found in the database or among unsaved rows, the row
                                    // is re-pointed rather than duplicated, so the box keeps a
                                    // single link row here.
                                    if (defaultWhRecord != null)
                                    {
                                        defaultWhRecord.RecordId = record.RecordId;
                                    }
                                    else
                                    {
                                        // Built like the parent row in the children step, from the
                                        // box's own totals with zero for missing values.
                                        var whRecord = new StockOutCollect2ReceiveRecords
                                        {
                                            UniqueId = Guid.NewGuid(),
                                            CollectUniqueId = collect.UniqueId,
                                            CTWOrderNo = collect.CTWOrderNo,
                                            RecordId = record.RecordId,
                                            Weight = collect.TotalWeight ?? decimal.Zero,
                                            Voulme = collect.TotalVolume ?? decimal.Zero,
                                            TargetWarehouseId = collect.TargetWarehouseId
                                        };
                                        a.StockOutCollect2ReceiveRecords.AddObject(whRecord);
                                    }
                                }
                            }
                        }
                        else
                        {
                            throw new MellatecException(300, 255, 165, language);
                        }

                        // A count of zero means nothing was written, for example a childless box
                        // whose boxes all have a target warehouse. That case is reported as error
                        // 166 instead of success.
                        if (a.SaveChanges() <= 0)
                        {
                            throw new MellatecException(300, 255, 166, language);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Coded MellatecException errors and any other failure, such as a bad Guid or
                    // a database error, leave through here. The detail lookup is skipped.
                    return ApiUtils.FollowException<AdminAbroadReceiveDetailResponse>(ex);
                }
            }
            else
            {
                try
                {
                    // This path creates its own AbroadReceiveRecord, so it runs only when the
                    // request has no RecordId.
                    using (var a = new ErpEntities())
                    {
                        // A missing box here is reported with error 165, not the 163 used on the
                        // other path.
                        var collect = a.StockOutCollectBoxes.FirstOrDefault(p => p.CollectSerialNo == req.CollectSerialNo);
                        if (collect == null)
                        {
                            throw new MellatecException(300, 255, 165, language);
                        }

                        // The same already-received rule as the other path: any link row for the
                        // box with a RecordId stops the call with error 167. This path has no
                        // check for the box being a child.
                        StockOutCollect2ReceiveRecords hasrecord = a.StockOutCollect2ReceiveRecords.FirstOrDefault(p => p.CollectUniqueId == collect.UniqueId && p.RecordId != null);
                        if (hasrecord != null)
                        {
                            throw new MellatecException(300, 255, 167, language);
                        }


                        // Creator and modifier are both set to the calling user, with the same
                        // local time. FreightTypeId starts at 1 and is replaced below by the box's
                        // freight type when the two differ.
                        var record = new AbroadReceiveRecord
                        {
                            RecordId = Guid.NewGuid(),
                            WarehouseId = 6,
                            CreatedById = userId,
                            AbroadCompanyId = req.CompanyId,
                            FreightTypeId = (byte)1,
                            CreatedByName = userName,
                            CreatedOn = DateTime.Now,
                            ReceivedOn = DateTime.Parse(req.ReceivedOn),
                            ModifiedById = userId,
                            ModifiedByName = userName,
                            ModifiedOn = DateTime.Now,
                            DeletionStateCode = (byte)0
                        };
                        // The new id is taken before saving, since it is created here with
                        // Guid.NewGuid rather than by the database.
                        receiveId = record.RecordId.ToString();
                        // TotalWeight and TotalVoume are set only when the request supplies them,
                        // so a missing value leaves the record's own value in place rather than
                        // writing null over it.
                        if (req.Weight != null)
                        {
                            record.TotalWeight = req.Weight;
                        }
                        if (req.Volume != null)
                        {
                            record.TotalVoume = req.Volume;
                        }
                        // ReceivedOn comes from DateTime.Parse on the request string above. A
                        // value it cannot parse throws before this add and ends in the catch
                        // block.
                        a.AbroadReceiveRecords.AddObject(record);

                        // The record's freight type always ends up equal to the box's
                        // TranationalFreightTypeId, whatever the initial value.
                        if (record.FreightTypeId != collect.TranationalFreightTypeId)
                        {
                            record.FreightTypeId = collect.TranationalFreightTypeId;
                        }

                        if (collect != null)
                        {
                            // From here on the link-row steps match the existing-record path, with
                            // the new record's RecordId as the target.
                            var collectChilds = a.StockOutCollectBoxes.Where(p => p.ParentId == collect.UniqueId).ToList();
                            if (collectChilds.Count() > 0)
                            {
                                // An existing row for the parent box, even one with a null
                                // RecordId, is reused rather than duplicated.
                                var currentCo = a.StockOutCollect2ReceiveRecords.FirstOrDefault(p => p.CollectUniqueId == collect.UniqueId);
                                if (currentCo != null)
                                {
                                    currentCo.RecordId = record.RecordId;
                                }
                                else
                                {
                                    var receiveco = new StockOutCollect2ReceiveRecords
                                    {
                                        UniqueId = Guid.NewGuid(),
                                        CollectUniqueId = collect.UniqueId,
                                        CTWOrderNo = collect.CTWOrderNo,
                                        RecordId = record.RecordId,
                                        Weight = collect.TotalWeight ?? 0,
                                        Voulme = collect.TotalVolume ?? 0,
                                        TargetWarehouseId = collect.TargetWarehouseId
                                    };
                                    a.StockOutCollect2ReceiveRecords.AddObject(receiveco);
                                }

                                foreach (var otherco in collectChilds)
                                {
                                    var otherReceiveRecord = a.StockOutCollect2ReceiveRecords.FirstOrDefault(p => p.CollectUniqueId == otherco.UniqueId);
                                    if (otherReceiveRecord != null)
                                    {
                                        otherReceiveRecord.RecordId = record.RecordId;
                                    }
                                    else
                                    {
                                        var currentReceiveCo = new StockOutCollect2ReceiveRecords
                                        {
                                            UniqueId = Guid.NewGuid(),
                                            CollectUniqueId = otherco.UniqueId,
                                            CTWOrderNo = otherco.CTWOrderNo,
                                            RecordId = record.RecordId,
                                            Weight = otherco.TotalWeight ?? 0,
                                            Voulme = otherco.TotalVolume ?? 0,
                                            TargetWarehouseId = otherco.TargetWarehouseId
                                        };
                                        a.StockOutCollect2ReceiveRecords.AddObject(currentReceiveCo);
                                    }
                                }
                            }

                            //如果是多目的地 进行目的仓子表数据维护
                            var boxInternalFreightagent = a.StockOutBoxes.FirstOrDefault(p => p.CollectUniqueId == collect.UniqueId && p.TargetWarehouseId == null);
                            // Same rule as on the other path: with no box lacking a target
                            // warehouse, no warehouse-level row is touched. The save still
                            // succeeds here because the new record itself is pending.
                            if (boxInternalFreightagent != null)
                            {
                                // As on the other path, the first matching box's freight type
                                // picks one row per source warehouse or a single row for the box.
                                if (boxInternalFreightagent.CalculateFreightTypeId == (int)EnumBoxFreightType.CustomsDeclaration)
                                {
                                    var distinctWids = a.StockOutBoxes.Where(p => p.CollectUniqueId == collect.UniqueId && p.TargetWarehouseId == null).Select(p => p.WarehouseId).Distinct().ToList();
                                    if (distinctWids.Count() > 0)
                                    {
                                        foreach (var waId in distinctWids)
                                        {
                                            // The match is on the box and the source warehouse id
                                            // stored as the target warehouse, read from the
                                            // database only.
                                            var mutliTargetWhRecord = a.StockOutCollect2ReceiveRecords.FirstOrDefault(p => p.CollectUniqueId == collect.UniqueId && p.TargetWarehouseId == waId);
                                            if (mutliTargetWhRecord != null)
                                            {
                                                mutliTargetWhRecord.RecordId = record.RecordId;
                                            }
                                            else
                                            {
                                                // Totals are summed over this warehouse's boxes
                                                // without a target warehouse, with null weights and
                                                // volumes counted as zero.
                                                var boxes = a.StockOutBoxes.Where(p => p.WarehouseId == waId && p.CollectUniqueId == collect.UniqueId && p.TargetWarehouseId == null).ToList();
                                                var weight = boxes.Sum(p => p.AbroadBoxWeight ?? decimal.Zero);
                                                var volume = boxes.Sum(p => p.AbroadBoxVolume ?? decimal.Zero);

                                                var receiveBox = new StockOutCollect2ReceiveRecords
                                                {
                                                    UniqueId = Guid.NewGuid(),
                                                    CollectUniqueId = collect.UniqueId,
                                                    CTWOrderNo = collect.CTWOrderNo,
                                                    RecordId = record.RecordId,
                                                    Weight = weight,
                                                    Voulme = volume,
                                                    TargetWarehouseId = waId
                                                };
                                                a.StockOutCollect2ReceiveRecords.AddObject(receiveBox);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // As on the other path, the lookup falls back to unsaved rows,
                                    // so a row just added for a parent box with children is reused
                                    // instead of doubled.
                                    var defaultWhRecord = a.StockOutCollect2ReceiveRecords.FirstOrDefault(p => p.CollectUniqueId == collect.UniqueId)
                                        ?? a.Set<StockOutCollect2ReceiveRecords>().Local.FirstOrDefault(p => p.CollectUniqueId == collect.UniqueId);
                                    if (defaultWhRecord != null)
                                    {
                                        defaultWhRecord.RecordId = record.RecordId;
                                    }
                                    else
                                    {
                                        // Unlike the other path, a null or empty CTWOrderNo is
                                        // stored as an empty string here.
                                        var whRecord = new StockOutCollect2ReceiveRecords
                                        {
                                            UniqueId = Guid.NewGuid(),
                                            CollectUniqueId = collect.UniqueId,
                                            CTWOrderNo = string.IsNullOrEmpty(collect.CTWOrderNo) ? "" : collect.CTWOrderNo,
                                            RecordId = record.RecordId,
                                            Weight = collect.TotalWeight ?? decimal.Zero,
                                            Voulme = collect.TotalVolume ?? decimal.Zero,
                                            TargetWarehouseId = collect.TargetWarehouseId
                                        };
                                        a.StockOutCollect2ReceiveRecords.AddObject(whRecord);
                                    }
                                }
                            }
                        }
                        else
                        {
                            throw new MellatecException(300, 255, 165, language);
                        }

                        // The new record is always pending, so a zero count here points to nothing
                        // having been written at all; it is reported as error 168.
                        if (a.SaveChanges() <= 0)
                        {
                            throw new MellatecException(300, 255, 168, language);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures on this path return the converted exception the same way, and the
                    // new record id is never used.
                    return ApiUtils.FollowException<AdminAbroadReceiveDetailResponse>(ex);
                }
            }

            //查询结果
            var result = GetAbroadReceiveRecordDetail(receiveId, language);
            // The response comes from reloading the record by id, so it reflects the rows as saved
            // rather than the objects built in this method.
            return result;
        }
    }
}
