/*
 * Holds two process-wide caches built once in the static constructor: a file cache that uses
 * ObjectBinder, created after Hashed is set as the default cache manager, and a named in-memory
 * cache. GetCache returns the file cache for FileCache and the memory cache for every other value.
 */
using System.Runtime.Caching;

namespace Mivevo.Core.Attributes.Caching
{
    public class CachingManager
    {
        private static FileCache fileCache;
        private static MemoryCache memoryCache;

        static CachingManager()
        {
            FileCache.DefaultCacheManager = FileCacheManagers.Hashed;
            fileCache = new FileCache(new ObjectBinder());
            memoryCache = new MemoryCache("MIVIREN");
        }

        /// <summary>
        /// 获取一个缓存策略,实现是根据不同的枚举进行获取
        /// </summary>
        /// <param name="caching"></param>
        public static ObjectCache GetCache(CachingManagerTypes caching)
        {
            ObjectCache cachingManager = null;
            switch (caching)
            {
                case CachingManagerTypes.FileCache:
                    cachingManager = fileCache;
                    break;
                default:
                    cachingManager = memoryCache;
                    break;
            }

            return cachingManager;
        }
    }
}
