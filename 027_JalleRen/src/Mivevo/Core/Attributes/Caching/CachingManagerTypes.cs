/*
 * Names two cache kinds: in memory or in files.
 */
namespace Mivevo.Core.Attributes.Caching
{
    /// <summary>
    /// 缓存类型
    /// </summary>
    public enum CachingManagerTypes
    {
        MemoryCache,
        FileCache
    }
}
