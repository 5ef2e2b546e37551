/*
 * App version details: a forbidden flag, store links, the newest version text and a force-update
 * flag.
 */
namespace Mellatec.Api.Domain
{
    public class Version
    {
        public bool IsForbidden { get; set; }
        public string AppStoreLink { get; set; }
        public string GoogleMarketLink { get; set; }
        public string NewestDescription { get; set; }
        public string NewestVersion { get; set; }
        public bool IsForceUpdating { get; set; }
    }
}
