/*
 * Wraps a BackgroundUser and its right ids as an IIdentity that always reports itself as
 * authenticated, with type "Session". Name, DisplayName and CustomerId are read from the employee
 * on each access, so a null employee makes them throw NullReferenceException.
 */
using System.Collections.Generic;
using System.Security.Principal;
using Mellatec.Api.Domain;

namespace Mellatec.Security
{
    /// <summary>
    /// The signed-in employee and the rights they hold.
    /// </summary>
    public class MellatecIdentity : IIdentity
    {
        public MellatecIdentity(BackgroundUser employee, List<int> rights)
        {
            Employee = employee;
            Rights = rights;
        }

        public BackgroundUser Employee { get; }

        public List<int> Rights { get; }

        public string DisplayName => Employee.NativeName;

        public long CustomerId => Employee.UserId;

        public string Name => Employee.Username;

        public string AuthenticationType => "Session";

        public bool IsAuthenticated => true;
    }
}
