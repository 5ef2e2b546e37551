/*
 * Traces a box to the other box record that shares its serial number, and builds a paged list of
 * abroad receive records from a stored procedure. The Guid overload of FindChinaBoxFromAbroadBox
 * loads the box and then hands it to the entity overload. Both overloads throw a MellatecException
 * with a not-found status rather than return null. GetReceiveRecord maps the procedure's first
 * result table row by row and reads the total count from its second table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mellatec.Api.Domain;
using Mellatec.Api.Response.Admin;
using Mellatec.Data.SqlClient;
using System.Data.SqlClient;
using System.Data;
namespace PelbeRex.AdminApi.Core
{
    /// <summary>
    /// 后台管理
    /// </summary>
    public partial class AdminManage
    {
        /// <summary>
        /// 根据境外箱追查中国箱子
        /// </summary>
        /// <param name="db"></param>
        /// <param name="uniqueId">境外箱Guid</param>
        /// <returns></returns>
        public StockOutBox FindChinaBoxFromAbroadBox(ErpEntities db, Guid uniqueId, string language)
        {
            var abroadBox = db.StockOutBoxes.FirstOrDefault(c => c.UniqueId == uniqueId);
            if (abroadBox == null)
            {

                // Code 300 with NotFoundForThisAbroadBox; the Guid text is passed as the message
                // argument.
                throw new Mellatec.MellatecException(300, (short)SystemCode.System, (int)CommonStatus.NotFoundForThisAbroadBox, language, uniqueId.ToString());
            }
            return FindChinaBoxFromAbroadBox(db, abroadBox, language);
        }
        /// <summary>
        /// 境外箱追查中国箱子
        /// </summary>
        /// <param name="db"></param>
        /// <param name="abroadBox"></param>
        /// <param name="language"></param>
        /// <returns></returns>
        public StockOutBox FindChinaBoxFromAbroadBox(ErpEntities db,StockOutBox abroadBox,string language)
        {
            // The counterpart is any other box with the same BoxSerialNo but a different UniqueId;
            // if several match, FirstOrDefault returns one without a stated order.
            var chinaBox = db.StockOutBoxes.FirstOrDefault(c =>
                    c.BoxSerialNo == abroadBox.BoxSerialNo && c.UniqueId != abroadBox.UniqueId);
            if (chinaBox == null)
            {

                throw new Mellatec.MellatecException(300, (short)SystemCode.System, (int)CommonStatus.NotFoundForThisBox, language, abroadBox.BoxSerialNo);
            }
            return chinaBox;
        }
        /// <summary>
        /// 获取接受记录
        /// </summary>
        /// <param name="page_size"></param>
        /// <param name="page_index"></param>
        /// <param name="start_date"></param>
        /// <param name="end_date"></param>
        /// <param name="ware_id"></param>
        /// <returns></returns>
        public AdminAbroadReceiveRecordListResponse GetReceiveRecord(string page_size, string page_index, string start_date, string end_date, int ware_id)
        {
            AdminAbroadReceiveRecordListResponse response = new AdminAbroadReceiveRecordListResponse();
            List<AdminAbroadReceiveReord> list = new List<AdminAbroadReceiveReord>();
            try
            {
                // A non-numeric page_index throws here, and the catch below turns that into the
                // error response.
                int index = int.Parse(page_index);
                SqlParameter[] pt = 
                {
                    new SqlParameter("@PageSize",page_size),
                    new SqlParameter("@PageIndex",index>0?index+1:1),
                    new SqlParameter("@WarehouseId",ware_id),
                    new SqlParameter("@ReceivedFrom",string.IsNullOrEmpty(start_date)?null:start_date),
                    new SqlParameter("@ReceivedTo",string.IsNullOrEmpty(end_date)?null:end_date),
                };
                DataSet ds = DB.GetDataSet(DB.DataBase.psp, "dbo.GetAbroadReceiveRecordsList_new", pt);
                var dt = ds.Tables[0];
                if (dt != null)
                    foreach (DataRow row in dt.Rows)
                    {
                        AdminAbroadReceiveReord record = new AdminAbroadReceiveReord()
                        {
                            UniqueId = Guid.Parse(row["RecordId"].ToString()),
                            TotalWeight = !string.IsNullOrEmpty(row["TotalWeight"].ToString()) ? Convert.ToDecimal(row["TotalWeight"]) : (decimal?)null,
                            TotalVolume = !string.IsNullOrEmpty(row["TotalVolume"].ToString()) ? Convert.ToDecimal(row["TotalVolume"]) : (decimal?)null,
                            CompanyName = row["CnName"].ToString(),
                            AbroadCompanyId = string.IsNullOrEmpty(row["AbroadCompanyId"].ToString()) ? null : (byte?)Convert.ToByte(row["AbroadCompanyId"]),
                            ReceivedOn = Convert.ToDateTime(row["ReceivedOn"]),
                            CollectBoxCount = int.Parse(row["CollectCount"].ToString()),
                            ReceivedOnDate = Convert.ToDateTime(row["ReceivedOn"]).ToString("yyyy-MM-dd"),
                        };
                        list.Add(record);
                    }
                // Takes the total from the first row of the second table, so a missing table or
                // row throws and is caught below.
                response.TotalCount = int.Parse(ds.Tables[1].Rows[0]["TotalCount"].ToString());

            }
            catch (Exception ex)
            {
                // Any failure, including one bad row, discards every row mapped so far and returns
                // what FollowException builds.
                return Mellatec.Portal.ApiClient.Helpers.ApiUtils.FollowException<AdminAbroadReceiveRecordListResponse>(ex);
            }
            // The list is attached only after every row and the total count have been read without
            // error.
            response.AdminAbroadReceiveRecordList = list;
            return response;
        }
    }
}
