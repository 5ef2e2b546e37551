/*
 * Declares three internal DTO contracts: an optional date range, a page index and size, and
 * optional source and target warehouse ids.
 */
using System;

namespace PelbeRex.AdminApi.Core.Dtos
{
    internal interface IBaseDateDto
    {
        DateTime? StartDate { get; set; }

        DateTime? EndDate { get; set; }
    }

    internal interface IBasePageInfoDto
    {
        int PageIndex { get; set; }

        int PageSize { get; set; }
    }

    internal interface IBaseWarehouseDto
    {
        int? WarehouseId { get; set; }

        int? TargetWarehouseId { get; set; }
    }
}
