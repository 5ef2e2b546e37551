/*
 * Builds one pipe-delimited search fragment from a field name and a value; exact mode differs from
 * fuzzy mode only by a comma before the closing pipe.
 */
namespace PelbeRex.AdminApi.Core.Comm
{
    /// <summary>
    /// Description:公共的数据结果处理
    /// </summary>
    public static class CommDataDealResult
    {
        #region##搜索框文本拼接#
        /// <summary>
        /// 搜索框文本拼接
        /// </summary>
        /// <param name="StoredName">字段名的命名</param>
        /// <param name="StoredValue">字段名的参数值</param>
        /// <param name="ClassID">1为精确拼接,0为模糊拼接</param>
        /// <returns>返回的是搜索框文本拼接</returns>
        public static string SearchSplicingForSting(string StoredName, string StoredValue, int ClassID = 0)
        {
            string result = string.Empty;

            // Any ClassID other than 0 or 1 matches no case and returns an empty string; for
            // example, name Code, value A1 and ClassID 1 give |Code||A1,|;.
            switch (ClassID)
            {
                case 0:
                    result = "|" + StoredName + "||" + StoredValue + "|;";
                    break;
                case 1:
                    result = "|" + StoredName + "||" + StoredValue + ",|;";
                    break;
            }
            return result;
        }
        #endregion
    }
}
