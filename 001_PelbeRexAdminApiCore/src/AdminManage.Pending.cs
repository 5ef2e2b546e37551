using System;

namespace PelbeRex.AdminApi.Core
{
    public partial class AdminManage
    {
        /// <summary>
        /// Stands in for CheckRefuseCode of AdminManage.15.cs, which AdminManage.14.cs calls, until that
        /// file joins the build; delete this file then.
        /// </summary>
        public void CheckRefuseCode(string code)
        {
            throw new NotSupportedException("CheckRefuseCode comes with AdminManage.15.cs");
        }
    }
}
