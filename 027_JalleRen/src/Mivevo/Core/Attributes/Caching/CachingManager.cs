/*
 * The static constructor builds two process-wide caches once: a FileCache using the Hashed manager
 * with ObjectBinder for deserialization, and a MemoryCache. GetCache returns the file cache for
 * CachingManagerTypes.FileCache and the memory cache for every other value.
 */
using System.Runtime.Caching;
using System.Runtime.Serialization;

namespace Mivevo.Core.Attributes.Caching
{
    public class CachingManager
    {
        static CachingManager()
        {
            FileCache.DefaultCacheManager = FileCacheManagers.Hashed;
            fileCache = new FileCache(new ObjectBinder());
            memoryCache = new MemoryCache("MIVIREN");
        }

        private static FileCache fileCache;
        private static MemoryCache memoryCache;

        public static ObjectCache GetCache(CachingManagerTypes caching)
        {
            ObjectCache cache = null;
            if (caching == CachingManagerTypes.FileCache)
            {
                cache = fileCache;
            }
            else
            {
                cache = memoryCache;
            }

            return cache;
        }
    }

    public sealed class ObjectBinder : SerializationBinder
    {
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            // Ignores the stored assembly name and resolves the type in the executing assembly, so
            // only types defined there bind.
            assemblyName = System.Reflection.Assembly.GetExecutingAssembly().FullName;
            return System.Type.GetType(string.Format("{0}, {1}", typeName, assemblyName));
        }  
    }  
}
