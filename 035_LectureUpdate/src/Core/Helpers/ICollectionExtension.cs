/*
 * Extension helpers for ICollection: removal by condition and a null-or-empty test.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lecture.Update.Core.Helpers
{
    /// <summary>
    /// Collection扩展方法
    /// </summary>
    public static class ICollectionExtension
    {
        /// <summary>
        /// 据条件移除集合中的数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <param name="predicate"></param>
        public static void RemoveWhen<T>(this ICollection<T> source, Func<T, bool> predicate)
        {
            // Walks the indexes from the end so that positions not yet visited stay valid after a
            // removal; e.g. [1,2,3] with x > 1 removes 3 at index 2, then 2 at index 1.
            for (int i = source.Count - 1; i >= 0; i--)
            {
                if (predicate(source.ElementAt(i)))
                {
                    source.Remove(source.ElementAt(i));
                }
            }
        }

        //判断集合是否为空
        public static bool IsNullOrEmpty<T>(this ICollection<T> value)
        {
            // Null counts as empty.
            return value == null || value.Count() == 0;
        }
    }

}
