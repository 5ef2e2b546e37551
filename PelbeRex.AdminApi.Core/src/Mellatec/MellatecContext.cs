using System.Web;
using Mellatec.Api.Domain;
using Mellatec.Security;

namespace Mellatec
{
    /// <summary>
    /// The request being served: its signed-in employee.
    /// </summary>
    public class MellatecContext
    {
        public static MellatecContext Current => new MellatecContext();

        public BackgroundUser User => (HttpContext.Current?.User?.Identity as MellatecIdentity)?.Employee;
    }
}
