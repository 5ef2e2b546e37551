/*
 * Process-wide registry holding one service per type, keyed exactly by the generic argument: a
 * service registered as its class is not found by its interface. Register replaces any earlier
 * entry, and GetService throws InvalidOperationException until an entry exists.
 */
using System;
using System.Collections.Concurrent;

namespace Mellatec
{
    /// <summary>
    /// Service registry filled at start.
    /// </summary>
    public static class Kernel
    {
        private static readonly ConcurrentDictionary<Type, object> Services = new ConcurrentDictionary<Type, object>();

        public static void Register<T>(T service)
        {
            Services[typeof(T)] = service;
        }

        public static T GetService<T>()
        {
            if (Services.TryGetValue(typeof(T), out var service))
            {
                return (T)service;
            }
            throw new InvalidOperationException("No service registered for " + typeof(T).FullName);
        }
    }
}
