using System.Collections.Generic;
using System.Text;

namespace JalleRen.Core.Extensions
{
    /// <summary>
    /// 负责 Dictionary 的额外方法
    /// </summary>
    public static class DictionaryExtension
    {
        /// <summary>
        /// 更新 或者 添加 双键
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="dict"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public static void AddOrUpdate<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key, TValue value)
        {
            // Duplicate keys keep the last value given.
            if (dict.ContainsKey(key))
            {
                dict[key] = value;
            }
            else
            {
                dict.Add(key, value);
            }
        }

        /// <summary>
        /// 字典转 字符串
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        public static string ConvertToString<TKey, TValue>(this Dictionary<TKey, TValue> dictionary)
        {
            var sb = new StringBuilder();
            if (dictionary != null)
            {
                foreach (var pair in dictionary)
                {
                    sb.Append(pair.Key);
                    // Full-width separators; for example {a:1, b:2} gives "a：1；b：2；" and a null
                    // dictionary gives an empty string.
                    sb.Append("：");
                    sb.Append(pair.Value);
                    sb.Append("；");
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 添加键值对集合,参数<see cref="isUpdateIfExist"/>用于指示当此集合已存在key时是否使用新值更新
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="current"></param>
        /// <param name="dictionary"></param>
        /// <param name="isUpdateIfExist">是否使用新值更新已经存在键</param>
        public static void AddRange<TKey,TValue >(this Dictionary<TKey, TValue> current ,Dictionary<TKey,TValue> dictionary, bool isUpdateIfExist = true)
        {
            foreach (var item in dictionary)
            {
                // When true, values from the second dictionary win; when false, existing keys keep
                // their old values.
                if (isUpdateIfExist)
                {
                    current.AddOrUpdate(item.Key, item.Value);
                }
                else
                {
                    if (!current.ContainsKey(item.Key))
                    {
                        current.Add(item.Key, item.Value);
                    }
                }
            }
        }
    }
}
