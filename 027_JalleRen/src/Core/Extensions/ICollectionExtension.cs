/*
 * Removes every element for which the predicate is true from any ICollection, walking positions
 * from the last to the first and reading each one through ElementAt.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JalleRen.Core.Extensions
{
    /// <summary>
    /// <see cref="ICollection{T}"/>拓展方法
    /// </summary>
    public static class ICollectionExtension
    {
        /// <summary>
        /// 从ICollection中条件删除
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <param name="predicate">删除满足的条件</param>
        public static void RemoveWhen<T>(this ICollection<T> source, Func<T, bool> predicate)
        {
            // Going from the end means a removal never shifts the positions still left to visit.
            for (int i = source.Count - 1; i >= 0; i--)
            {
                if (predicate(source.ElementAt(i)))
                {
                    source.Remove(source.ElementAt(i));
                }
            }

        }
    }
}
