/*
 * Extends the transfer query request with the logged-in user's id and one boolean flag.
 */
using Mellatec.Api.Request.Admin;

namespace PelbeRex.AdminApi.Core.Dtos
{
    public class TransferOfQueryListDto : TransferOfQueryListRequest
    {
        /// <summary>
        /// 系統登錄人
        /// </summary>
        public long UserId { get; set; }
        public bool IsFlag { get; set; }
    }
}
