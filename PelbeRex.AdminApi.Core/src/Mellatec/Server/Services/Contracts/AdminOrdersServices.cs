/*
 * Contracts for mail templates and sending, for creating an express order from a transport
 * package, and for advancing purchase items by a stock operation step.
 */
using System;
using System.Collections.Generic;
using Mellatec.Api.Domain;
using Mellatec.Api.Enums;
using Mellatec.Data.SqlClient;

namespace Mellatec.Server.Services.Contracts
{
    public interface IEmailSendService
    {
        Mail GetTemplate(int frontWebsiteId, MailClass mailClass, string language);

        Mail GetMobileTemplate(int frontWebsiteId, MailClass mailClass, string language);

        void SendMail(Mail mail);
    }

    public interface IThirdStorageService
    {
        /// <summary>
        /// Takes the caller's ErpEntities instead of opening its own.
        /// </summary>
        ExpressOrder CreateExpressOrderByTransportPackage(ErpEntities db, string expressNo, long companyId, int warehouseId, byte statuId, byte freightModeId, int boxCount, string customerCode, string remark, int packageCount, decimal freightAmount);
    }

    public interface IOrderStatusService
    {
        void UpdateOrderStatus(List<PurchaseItem> items, StockOperationStep step);
    }
}
