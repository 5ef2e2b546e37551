/*
 * Selects which API host a client call targets; Wms is its only value.
 */
namespace Mellatec.Portal.Model.Enums
{
    public enum ApiType
    {
        Wms = 1
    }
}
