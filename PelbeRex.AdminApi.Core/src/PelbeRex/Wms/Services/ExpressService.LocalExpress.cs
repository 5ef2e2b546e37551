/*
 * Local express helpers of ExpressService: a parcel's fee and receivables, volume pricing of
 * package lines, the payment check, label data and a customer's past receivers. Methods that take
 * a context only read from it or stage rows in it, and leave saving to the caller.
 * GetLocalExpressPrintData and GetCustomerLocalExpressHistoryReceiveInfos open and dispose their
 * own ErpEntities, and the label also opens PassportEntities for warehouse names. All label parts
 * are joined to the parcel by ExpressId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mellatec;
using Mellatec.Api.Domain;
using Mellatec.Api.Enums;
using Mellatec.Api.Response.Express;
using Mellatec.Data.Passport.SqlClient;
using Mellatec.Data.SqlClient;
using PelbeRex.Wms.Core;

namespace PelbeRex.Wms.Services
{
    public partial class ExpressService
    {
        /// <summary>
        /// The fee on the declared goods value of a parcel: the rate of its payment-notice source
        /// (none when the source has no rate), rounded to the currency.
        /// </summary>
        public decimal GetTransportPackageFeeAmount(ErpEntities dc, byte sourceId, decimal goodAmount, string currencyCode)
        {
            // Takes the first rate for the source. With no rate row the result is null, so the fee
            // becomes 0. E.g. goods of 1234.5 at rate 0.01 give 12.345, which rounds to 12.35 in
            // USD and to 12 in KHR.
            var rate = dc.TransportPackageFeeRates.Where(p => p.SourceId == sourceId).Select(p => (decimal?)p.Rate).FirstOrDefault();
            return AmountCurrencyConvert.UnitPrice(goodAmount * rate.GetValueOrDefault(), currencyCode);
        }

        /// <summary>
        /// Adds a receivable of a parcel; the caller saves it.
        /// </summary>
        public void CreatePackageItem2FinanceDetails(ErpEntities dc, Guid packageId, string packageNo, byte feeItem, decimal? goodAmount, decimal credit, string currencyCode)
        {
            // AddObject only stages the row, which is written when the caller saves the context.
            // Each call creates a new UniqueId, so calling twice adds two receivables.
            dc.PackageItem2FinanceDetails.AddObject(new PackageItem2FinanceDetails
            {
                UniqueId = Guid.NewGuid(),
                PackageId = packageId,
                PackageNo = packageNo,
                FeeItem = feeItem,
                GoodAmount = goodAmount,
                Credit = credit,
                CurrencyCode = currencyCode
            });
        }

        /// <summary>
        /// Volume pricing: each line's volume (from its sizes in cm when not given) times its unit
        /// price; the cost weight is the weight of all its pieces.
        /// </summary>
        public List<Mellatec.Api.Domain.Express.ExpressPackageItem> CalculateExpressFee(string currencyCode, string customerCode, List<Mellatec.Api.Domain.Express.ExpressPackageItem> items, int billingMethod)
        {
            foreach (var item in items)
            {
                // A missing, zero or negative volume is recomputed; a positive volume that was
                // given is kept.
                if (item.Volume.GetValueOrDefault() <= 0)
                {
                    // Converts cm³ to m³. E.g. 50×40×30 cm with 2 pieces is 120000 cm³, giving
                    // 0.12, rounded to 4 decimals. A missing side makes the volume 0.
                    item.Volume = Math.Round(item.PackageLength.GetValueOrDefault() * item.PackageWidth.GetValueOrDefault() * item.PackageHeight.GetValueOrDefault() * item.PackageCount / 1000000, 4);
                }
                // Weight is per piece: e.g. 3.5 with 2 pieces gives a cost weight of 7.
                item.CostWeight = item.Weight.GetValueOrDefault() * item.PackageCount;
                // Volume is set by this point. E.g. 0.12 × 150 = 18.00, always rounded to 2
                // decimals whatever the currency.
                item.ExpressFee = Math.Round(item.Volume.Value * item.UnitPrice, 2, MidpointRounding.AwayFromZero);
            }
            // Returns the same list, with its items changed in place.
            return items;
        }

        /// <summary>
        /// Whether the parcel still owes charges: its receivables other than tariff and COD while it
        /// is unpaid.
        /// </summary>
        public bool IsNeedPay(ErpEntities dc, BusinessExpress express, BackgroundUser user, out List<PackageItem2FinanceDetails> details)
        {
            details = new List<PackageItem2FinanceDetails>();
            // A parcel with PayOn set counts as paid and owes nothing, whatever receivables it
            // has.
            if (express.PayOn == null)
            {
                // Tariff and COD receivables, and any with zero or negative credit, are left out.
                details = dc.PackageItem2FinanceDetails.Where(p => p.PackageId == express.ExpressId && p.FeeItem != (byte)FeeItem.Tariff && p.FeeItem != (byte)FeeItem.CODFee && p.Credit > 0).ToList();
            }
            return details.Count > 0;
        }

        /// <summary>
        /// The label of a parcel, found by id or else by number.
        /// </summary>
        public ExpressPrintDataRequest GetLocalExpressPrintData(Guid expressId, string expressNo)
        {
            using (var dc = new ErpEntities())
            {
                // A non-empty id wins. The number is used only when the id is Guid.Empty, even if
                // both are given.
                var express = expressId != Guid.Empty ? dc.BusinessExpresses.FirstOrDefault(p => p.ExpressId == expressId) : dc.BusinessExpresses.FirstOrDefault(p => p.ExpressNo == expressNo);
                if (express == null)
                {
                    // A plain-text exception with no ErrorCode, so FollowException reports it with
                    // code "500".
                    throw new MellatecException("该ExpressNo单号不存在,请联系总部。");
                }
                // May be null, which leaves CustomerCode null.
                var customer = dc.Customers.FirstOrDefault(p => p.CustomerId == express.CustomerId);
                // Only the newest contact row (the highest rowid) is used. Without one, all sender
                // and receiver fields are null.
                var contact = dc.Database.SqlQuery<Express2ContactInfoes>("SELECT * FROM Express2ContactInfoes WHERE ExpressId = @p0 ORDER BY rowid DESC LIMIT 1", express.ExpressId).FirstOrDefault() ?? new Express2ContactInfoes();
                var extend = dc.BusinessExpressExtends.FirstOrDefault(p => p.ExpressId == express.ExpressId);
                using (var passport = new PassportEntities())
                {
                    // Fetches both warehouses in one Passport query; an id missing there leaves
                    // that name null.
                    var warehouses = passport.Warehouses.Where(p => p.WarehouseId == express.WarehouseId || p.WarehouseId == express.TargetWarehouseId).ToList();
                    // The Sum and split-number queries in this initializer run before both
                    // contexts are disposed.
                    return new ExpressPrintDataRequest
                    {
                        ExpressId = express.ExpressId,
                        ExpressNo = express.ExpressNo,
                        CustomerCode = customer?.CustomerCode,
                        CustomerName = express.CustomerName,
                        WarehouseName = warehouses.FirstOrDefault(p => p.WarehouseId == express.WarehouseId)?.WarehouseName,
                        TargetWarehouseName = warehouses.FirstOrDefault(p => p.WarehouseId == express.TargetWarehouseId)?.WarehouseName,
                        SendName = contact.SendName,
                        SendMobile = contact.SendMobile,
                        SendAddress = contact.SendAddress,
                        ReceiverName = contact.ReceiverName,
                        ReceiverMobile = contact.ReceiverMobile,
                        ReceiverAddress = contact.ReceiverAddress,
                        PackageCount = dc.ExpressPackageItems.Where(p => p.ExpressId == express.ExpressId).Sum(p => (int?)p.PackageCount) ?? 0,
                        Weight = express.Weight,
                        Volume = express.Volume,
                        FreightAmount = express.FreightAmount,
                        CodAmount = extend?.CodAmount,
                        CurrencyCode = express.CurrencyCode,
                        PayTypeId = express.PayTypeId,
                        Remark = express.Remark,
                        CreatedOn = express.CreatedOn,
                        SplitNoList = dc.BusinessExpressSplitNoes.Where(p => p.ExpressId == express.ExpressId).OrderBy(p => p.Sort).Select(p => p.SplitNo).ToList()
                    };
                }
            }
        }

        /// <summary>
        /// The receivers a customer has sent to, newest first, each once.
        /// </summary>
        public static List<CustomerExpressHistoryReceiveInfo> GetCustomerLocalExpressHistoryReceiveInfos(string customerCode, string language)
        {
            // The joins are inner, so parcels without contact rows are skipped, and an unknown
            // customer code gives an empty list.
            using (var dc = new ErpEntities())
            {
                // Sorting runs in the database, and grouping runs in memory after ToList.
                // LINQ-to-objects GroupBy keeps groups in first-seen order and elements in source
                // order, so First picks each receiver's newest entry, coordinates included.
                return (from c in dc.Customers
                        join b in dc.BusinessExpresses on c.CustomerId equals b.CustomerId
                        join i in dc.Express2ContactInfoes on b.ExpressId equals i.ExpressId
                        where c.CustomerCode == customerCode
                        orderby b.CreatedOn descending
                        select new CustomerExpressHistoryReceiveInfo
                        {
                            ReceiverName = i.ReceiverName,
                            ReceiverMobile = i.ReceiverMobile,
                            ReceiverAddress = i.ReceiverAddress,
                            ReceiverLatSize = i.ReceiverLatSize,
                            ReceiverLngSize = i.ReceiverLngSize
                        }).ToList()
                        .GroupBy(p => new { p.ReceiverName, p.ReceiverMobile, p.ReceiverAddress })
                        .Select(p => p.First())
                        .ToList();
            }
        }
    }
}
