using System;
using System.Runtime.Caching;
using System.Security.Cryptography;
using Teaching.Common.Helpers;
using Teaching.Core.Extend;
using Teaching.Logger;
using Teaching.Repository.File;

namespace Teaching.Repository.Cache
{
    public class LocalCacheHelper
    {
        private static readonly MemoryCache cache = MemoryCache.Default;

        #region 普通缓存

        /// <summary>
        /// 设置本地缓存
        /// </summary>
        /// <param name="key">缓存Key</param>
        /// <param name="value">值对</param>
        public static void SetCache(string key, object value)
        {
            // MaxValue absolute expiry means entries stay until removed or evicted by memory
            // pressure.
            cache.Set(key, value, DateTimeOffset.MaxValue);
        }

        /// <summary>
        /// 获取本地缓存
        /// </summary>
        /// <param name="key">缓存Key</param>
        /// <returns>值对</returns>
        public static object GetCache(string key)
        {
            return cache.Get(key);
        }

        /// <summary>
        /// 获取本地缓存
        /// </summary>
        /// <param name="key">缓存Key</param>
        /// <returns>值对</returns>
        public static T GetCache<T>(string key)
            where T : class
        {
            // A new T is built only when the lookup finds no T, so then T needs a public parameterless
            // constructor; a missing key or a value of another type returns that fresh instance, never null.
            T result;
            var obj = GetCache(key);
            if (obj is T t)
            {
                result = t;
            }
            else
            {
                result = Activator.CreateInstance<T>();
            }

            return result;
        }

        /// <summary>
        /// 移除本地缓存
        /// </summary>
        /// <param name="key">缓存Key</param>
        public static void RemoveCache(string key)
        {
            cache.Remove(key);
        }

        #endregion
    }
}
