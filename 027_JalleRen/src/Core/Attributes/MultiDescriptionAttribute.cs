using System;
using System.Linq;

namespace JalleRen.Core.Attributes
{
    /// <summary>
    /// 伪多注释枚举值,用在不想Enum继承其他类型的时候
    /// 
    /// 定义方式:
    /// <code>
    /// public enum CourseTypeEnum
    /// {
    ///     [MultiDescription("8", "2", "24")]
    ///     TYPE_A= 1,
    ///     [MultiDescription("4","2")]
    ///     TYPE_B = 2,
    ///     [MultiDescription("8", "2")]
    ///     TYPE_C = 3
    /// }
    /// </code>
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class MultiDescriptionAttribute : Attribute
    {
        /// <summary>
        /// The array holds the strings in the order they were declared, for example ["8","2","24"]
        /// for TYPE_A.
        /// </summary>
        private string[] descriptions;

        /// <summary>
        /// <see cref="MultiDescriptionAttribute"/>伪多注释属性
        /// </summary>
        /// <param name="args">多个注释</param>
        public MultiDescriptionAttribute(params string[] args)
        {
            // The params array is kept as it is, so calling the attribute with no arguments gives
            // an empty array.
            descriptions = args;
        }

        /// <summary>
        /// 获取注释数组
        /// </summary>
        /// <returns></returns>
        public string[] GetDescriptions()
        {
            return descriptions;
        }
    }
}
