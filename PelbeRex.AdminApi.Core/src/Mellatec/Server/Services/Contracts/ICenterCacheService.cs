/*
 * Key-value cache contract with an optional absolute expiry and a list push; CenterCacheService
 * implements it in memory.
 */
using System;

namespace Mellatec.Server.Services.Contracts
{
    public interface ICenterCacheService
    {
        bool Contains(string key);

        T GetObject<T>(string key);

        void SetObject(string key, object value, DateTime? expires);

        void Remove(string key);

        void LPush(string key, object value);
    }
}
