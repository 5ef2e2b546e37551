/*
 * Declares an empty public class with no members or behavior.
 */
namespace PelbeRex.AdminApi.Core
{
    public class Class1
    {
    }
}
