using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace JalleRen.Core.Extensions
{
    /// <summary>
    /// 负责 ObservableCollection 的额外方法
    /// </summary>
    public static class ObservableCollectionExtension
    {
        /// <summary>
        /// 遍历 ObservableCollection
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <param name="action"></param>
        public static void ForEach<T>(this ObservableCollection<T> source, System.Action<T> action)
        {
            // A null source throws, while a null action just skips every item.
            foreach (var item in source)
            {
                if (action != null)
                    action(item);
            }
        }

        /// <summary>
        /// 扩展方法，ObservableCollection追加一个IEnumerable
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <param name="collection"></param>
        public static void AddRange<T>(this ObservableCollection<T> source, IEnumerable<T> collection)
        {
            // Each Add raises its own change event; a null collection throws.
            foreach (var item in collection)
                source.Add(item);
        }
    }
}
