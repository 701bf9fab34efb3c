using System.Linq;

namespace JalleRen.Core.Extensions
{
    /// <summary>
    /// <see cref="string"/> 的扩展方法
    /// </summary>
    public static class StringExtension
    {
        /// <summary>
        /// 判断字符的 指定元素有几个
        /// </summary>
        /// <param name="source"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static int ContainsCount(this string source, char value)
        {
            // A null source throws.
            return source.Count(x => x == value);
        }
    }
}
