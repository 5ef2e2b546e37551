/*
 * Runs the transit transfer search. Post turns the body into a TransferOfQueryListDto, fills
 * defaults for paging, warehouse, date type and date range, and adds the caller's user id and a
 * rights flag. BaseDeal then invokes transferManage.TransferOfQueryList with that DTO.
 */
using PelbeRex.AdminApi.Core;
using PelbeRex.AdminApi.Core.Dtos;
using PelbeRex.AdminApi.Server.Controllers.Transfer;
using Mellatec.Web.Http.Filters;
using Mellatec.Api.Request.Admin;
using Mellatec.Api.Response.Admin;
using System.Web.Http;
using System.Web.Http.Description;

namespace PelbeRex.AdminApi.Server.Controllers
{
    [WebApiAuthFilter(43)]
    public class TransferOfQueryListController : TransferBaseController<TransferOfQueryListRequest, TransferOfQueryListResponse>
    {
        /// <summary>
        /// 中转转运查询列表
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public TransferOfQueryListResponse Post([FromBody]TransferOfQueryListRequest req)
        {
            return BaseDeal(req, () =>
            {
                // Zero or null inputs get defaults: PageIndex 0, PageSize 0 and WarehouseId 0
                // become 1, 10 and 6, and TransferDateType 0 becomes 1. A null StartDate and
                // EndDate become tempDate minus ten days and tempDate, each formatted by ToString.
                // TargetWarehouseId and Status are passed through with no default, and IsFlag
                // comes from HasRights on the caller's rights.
                TransferOfQueryListDto dto = new TransferOfQueryListDto
                {
                    PageIndex = req.PageIndex == 0 ? 1 : req.PageIndex,
                    PageSize = req.PageSize == 0 ? 10 : req.PageSize,
                    WarehouseId = req.WarehouseId == 0 ? 6 : req.WarehouseId,
                    TargetWarehouseId = req.TargetWarehouseId,
                    TransferDateType = req.TransferDateType == 0 ? 1 : req.TransferDateType,
                    StartDate = req.StartDate ?? tempDate.AddDays(-10).ToString(),
                    EndDate = req.EndDate ?? tempDate.ToString(),
                    Status = req.Status,
                    OrderNo = req.OrderNo,
                    CollectNo = req.CollectNo,
                    BoxNo = req.BoxNo,
                    ExOrderNo = req.ExOrderNo,
                    CollectBoxNo = req.CollectBoxNo,
                    LocalNo = req.LocalNo,
                    MergeNo = req.MergeNo,
                    UserId = identity.Employee.UserId,
                    IsFlag = adminManage.HasRights(identity.Rights, (int)AdminModuleEnum.中转查询列表),
                    Language = req.Language
                };
                return transferManage.TransferOfQueryList(dto);
            });
        }
    }
}
