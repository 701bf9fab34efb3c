using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace JalleRen.Core.Extensions
{
    /// <summary>
    /// <see cref="IEnumerable"/>扩展方法
    /// </summary>
    public static class EnumerableExtension
    {
        /// <summary>
        /// 将<see cref="IEnumerable{T}"/>转换为<see cref="ObservableCollection{T}"/>集合
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source)
        {
            var target = new ObservableCollection<T>();
            // A null source throws in AddRange, unlike the ForEach overloads which ignore null.
            target.AddRange(source);
            return target;
        }

        /// <summary>
        /// 遍历
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <param name="action"></param>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            // Null source or action is ignored instead of throwing.
            if(source == null || action == null)
            {
                return;
            }

            foreach (var item in source)
            {
                action(item);
            }
        }


        /// <summary>
        /// 遍历 提供索引功能
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <param name="action"></param>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T,int> action)
        {
            if(source == null || action == null)
            {
                return;
            }

            int index = 0;
            foreach (var item in source)
            {
                // The index starts at 0 and goes up by one per item.
                action(item, index++);
            }
        }

        /// <summary>
        /// 返回 符合条件的第一个值的索引，如果没有符合的则返回 -1
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public static int FirstIndex<T>(this IEnumerable<T> source,Predicate<T> predicate)
        {
            if(source== null || predicate == null)
            {
                return -1;
            }

            // Starts at -1 so the first item gets index 0 after the increment.
            int index = -1;
            foreach (var item in source)
            {
                index++;
                if (predicate(item))
                {
                    return index;
                }
            }

            return -1;
        }

        /// <summary>
        /// 返回 符合条件的最后一个值的索引，如果没有符合的则返回 -1
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public static int LastIndex<T>(this IEnumerable<T> source , Predicate<T> predicate)
        {
            if(source == null || predicate == null)
            {
                return -1;
            }

            // The source is enumerated twice, once by Count and once by Reverse, so a one-pass
            // sequence gives wrong results.
            var index = source.Count();
            foreach (var item in source.Reverse())
            {
                index--;
                if (predicate(item))
                {
                    return index;
                }
            }

            return -1;
        }

        /// <summary>
        /// 集合 是否为 null 或 0 值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source)
        {
	        // Count walks the whole sequence; a null source counts as empty.
	        return source == null || source.Count() == 0;
        }
    }
}
