using System.Collections.Generic;
using JalleRen.Core.Extensions;

namespace JalleRen.Core.Util
{
    /// <summary>
    /// 集合工具
    /// </summary>
    public static class CollectionUtil
    {
        /// <summary>
        /// 集合 是否为 null 或 0 值
        /// </summary>
        public static bool IsNullOrEmpty<T>(IEnumerable<T> source)
        {
            return source.IsNullOrEmpty();
        }
    }
}
