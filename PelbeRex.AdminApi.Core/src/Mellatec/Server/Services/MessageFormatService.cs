/*
 * Reads every row of the MessageFormats table from the ERP database on each call, without caching,
 * and maps each language column to a field of MessageFormat. MellatecException calls it the first
 * time a coded exception's Message is read.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Mellatec.Api.Domain;
using Mellatec.Data.SqlClient;
using Mellatec.Server.Services.Contracts;

namespace Mellatec.Server.Services
{
    /// <summary>
    /// The message formats of the MessageFormats table.
    /// </summary>
    public class MessageFormatService : IMessageFormatService
    {
        public List<MessageFormat> GetMessageFormats()
        {
            var table = DB.GetData("SELECT Code, Cn, En, Th, Kh, Vn, Id, PE FROM MessageFormats", DB.DataBase.Erp);
            // The as string casts turn DBNull into null, so a missing translation reads as null
            // rather than throwing; MellatecException then falls back to the code.
            return table.Rows.Cast<DataRow>().Select(row => new MessageFormat
            {
                Code = row["Code"] as string,
                CnFormat = row["Cn"] as string,
                EnFormat = row["En"] as string,
                ThFormat = row["Th"] as string,
                KhFormat = row["Kh"] as string,
                VnFormat = row["Vn"] as string,
                IdFormat = row["Id"] as string,
                PEFormat = row["PE"] as string
            }).ToList();
        }
    }
}
