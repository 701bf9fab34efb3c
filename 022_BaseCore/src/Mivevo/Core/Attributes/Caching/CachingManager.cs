/*
 * Holds one file-backed cache and one in-memory cache for the whole process, both created once in
 * the static constructor, and returns one of them by cache kind.
 */
using System;
using System.Runtime.Caching;

using System.Runtime.Serialization;
using System.Reflection;
using System.Web.Caching;

namespace Mivevo.Core.Attributes.Caching
{
    /// <summary>
    /// 缓存管理，提供文件缓存和内存缓存
    /// </summary>
    public class CachingManager
    {
        private static FileCache fileCache = null;

        private static MemoryCache memoryCache = null;
        static CachingManager()
        {
            FileCache.DefaultCacheManager = FileCacheManagers.Hashed;

            //文件缓存反序列化时，使用ObjectBinder来指定类型信息
            fileCache = new FileCache(new ObjectBinder(), false, TimeSpan.Zero);

            memoryCache = new MemoryCache("MIVIREN");
        }

        /// <summary>
        /// 得到缓存
        /// </summary>
        /// <param name="caching"></param>
        /// <returns></returns>
        public static ObjectCache GetCache(CachingManagerTypes caching)
        {
            ObjectCache cache = null;

            // Only FileCache selects the file cache; every other value gets the memory cache.
            if (caching == CachingManagerTypes.FileCache)
                cache = fileCache;
            else
                cache = memoryCache;

            return cache;

        }
    }

    /// <summary>
    /// 使用该Binder来指定缓存对象反序列化时的类型信息，类型均从当前程序集中查找
    /// </summary>
    public sealed class ObjectBinder : SerializationBinder
    {
        /// <summary>
        /// 忽略传入的程序集名，使用当前程序集来查找类型
        /// </summary>
        /// <param name="assemblyName"></param>
        /// <param name="typeName"></param>
        /// <returns></returns>
        public override Type BindToType(string assemblyName, string typeName)
        {
            // The incoming assembly name is discarded, so a type is found only if it lives in the
            // assembly that contains this binder; otherwise Type.GetType returns null.
            assemblyName = Assembly.GetExecutingAssembly().FullName;

            return Type.GetType(String.Format("{0}, {1}", typeName, assemblyName));
        }
    }
}
