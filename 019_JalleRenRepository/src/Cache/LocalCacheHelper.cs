using System;
using System.Runtime.Caching;

namespace JalleRen.Repository.Cache
{
    public class LocalCacheHelper
    {
        private static readonly MemoryCache cache = MemoryCache.Default;

        public static void SetCache(string key,object value)
        {
            // Entries have no expiry, so they stay in the process-wide default cache until
            // RemoveCache is called or memory pressure trims them.
            cache.Set(key,value,DateTimeOffset.MaxValue);
        }

        public static object GetCache(string key)
        {
            return cache.Get(key);
        }
        
        public static T GetCache<T>(string key) where T:class
        {
            // A missing key or a value of another type returns a new T rather than null; only
            // then T needs a public parameterless constructor.
            var resultCache = GetCache(key);
            return resultCache as T ?? Activator.CreateInstance<T>();
        }

        public static void RemoveCache(string key)
        {
            cache.Remove(key);
        }
    }
}
