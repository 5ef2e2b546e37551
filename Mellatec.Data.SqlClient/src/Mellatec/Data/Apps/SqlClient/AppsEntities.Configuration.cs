using System.Data.Entity;

namespace Mellatec.Data.Apps.SqlClient
{
    public partial class AppsEntities
    {
        /// <summary>
        /// Loads this assembly's DbConfiguration before the first context opens its connection: an
        /// ObjectContext does not look for it as a DbContext does.
        /// </summary>
        static AppsEntities()
        {
            DbConfiguration.LoadConfiguration(typeof(AppsEntities).Assembly);
        }
    }
}
