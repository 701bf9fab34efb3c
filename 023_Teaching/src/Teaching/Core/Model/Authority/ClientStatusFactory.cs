/*
 * Builds and caches, for each AuthorityType, a ClientStatus naming the UserControlEnum values
 * whose FilterPermissionsAttribute excludes that type, each with the attribute's visibility.
 * GetClientStatus returns a cached entry or calls BuildClientStatus, which scans every enum value
 * and adds a filter for each match. The dictionary and lock are static and shared by all callers.
 * Every entry is added under the lock after a fresh check, so each type is built once and later
 * calls return that same instance.
 */
using BaseCore.Model.Authority;
using JalleRen.Core.Model.Authority;
using System;
using System.Collections.Generic;

namespace Teaching.Core.Model.Authority
{
    public class ClientStatusFactory
    {
        private static Dictionary<AuthorityType, ClientStatus> cache = new Dictionary<AuthorityType, ClientStatus>();
        private static object LockObject = new object();

        public static ClientStatus GetClientStatus(AuthorityType type)
        {
            // This read is done under the lock. Writes happen only inside the lock in
            // BuildClientStatus.
            lock (LockObject)
            {
                if (cache.ContainsKey(type))
                {
                    return cache[type];
                }
                return BuildClientStatus(type);
            }
        }

        /// <summary>
        /// 构建设备类型对应的客户端状态
        /// </summary>
        /// <param name="currentType">当前设备类型</param>
        /// <returns></returns>
        private static ClientStatus BuildClientStatus(AuthorityType currentType)
        {
            if (cache.ContainsKey(currentType))
            {
                return cache[currentType];
            }
            // Monitor locks are reentrant, so taking LockObject again while GetClientStatus
            // already holds it does not deadlock.
            lock (LockObject)
            {
                if (cache.ContainsKey(currentType))
                {
                    return cache[currentType];
                }
                ClientStatus status = new ClientStatus(currentType);
                foreach (var filter in Enum.GetValues(typeof(UserControlEnum)))
                {
                    FilterPermissionsAttribute filterPermissionsAttribute = ((UserControlEnum)filter).GetEnumAttribute();
                    if (filterPermissionsAttribute.Exclusion != null)
                    {
                        foreach (var authorityType in filterPermissionsAttribute.Exclusion)
                        {
                            if (authorityType == currentType)
                            {
                                // The enum value's name is the filter key; a type listed twice in
                                // Exclusion just rewrites the same entry.
                                status.AddFilter(filter.ToString(), filterPermissionsAttribute.Visibility);
                            }
                        }
                    }

                }
                cache.Add(currentType, status);
                return status;
            }

        }
    }
}
