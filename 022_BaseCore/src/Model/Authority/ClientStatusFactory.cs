/*
 * Builds and caches one ClientStatus per AuthorityType from the FilterPermissionsAttribute on each
 * UserControlEnum member. GetClientStatus returns the cached instance when one exists; otherwise
 * BuildClientStatus scans every enum member under a static lock, adds a filter for each member
 * whose attribute lists the requested type, and stores the result in the shared dictionary. Every
 * later caller for that type gets the same object and shares its filters.
 */
using System;
using System.Collections.Generic;
using BaseCore.Enums;

namespace BaseCore.Model.Authority
{
    public class ClientStatusFactory
    {
        private static object LockObject = new object();
        private static Dictionary<AuthorityType, ClientStatus> cache = new Dictionary<AuthorityType, ClientStatus>();
        public static ClientStatus GetClientStatus(AuthorityType type)
        {
            if (cache.ContainsKey(type))
            {
                return cache[type];
            }
            return BuildClientStatus(type);
        }
        private static ClientStatus BuildClientStatus(AuthorityType currentType)
        {
            if (cache.ContainsKey(currentType))
            {
                return cache[currentType];
            }
            lock (LockObject)
            {
                ClientStatus status = new ClientStatus(currentType);
                foreach (UserControlEnum e in Enum.GetValues(typeof(UserControlEnum)))
                {
                    FilterPermissionsAttribute attribute = e.GetEnumAttribute() as FilterPermissionsAttribute;
                    // 如果是echo类型并且属于echo暴露出来的类型就不过滤
                    if (currentType == AuthorityType.Echo && attribute.ClientSource == ClientSource.JALLEREN)
                    {
                        status.AddFilter(e.ToString(), attribute.Visibility);
                        continue;
                    }
                    // A member whose Exclusion lists types X and Y gets a filter, carrying the
                    // attribute's Visibility, in the statuses built for X and Y only.
                    if (attribute.Exclusion != null)
                    {
                        foreach (AuthorityType type in attribute.Exclusion)
                        {
                            if (type == currentType)
                            {
                                status.AddFilter(e.ToString(), attribute.Visibility);
                            }
                        }
                    }
                }
                // Stored so that later calls for this type return this same instance.
                cache.Add(currentType, status);
                return status;
            }
        }

    }
}
