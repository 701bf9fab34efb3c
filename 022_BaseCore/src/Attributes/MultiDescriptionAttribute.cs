/*
 * Attaches any number of strings to a target and hands them back through GetDescriptions.
 */
using System;
using System.Linq;

namespace BaseCore.Attributes
{
    /// <summary>
    /// 为枚举定义多个文本信息
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class MultiDescriptionAttribute:Attribute
    {
        private string[] descriptions;

        /// <summary>
        /// 定义枚举类型的多个string类型描述文本
        /// </summary>
        /// <param name="args">参数列表</param>
        public MultiDescriptionAttribute(params string[] args)
        {
            descriptions = args;
        }

        /// <summary>
        /// 获取当前的实例参数列表
        /// </summary>
        /// <returns>参数列表</returns>
        public string[] GetDescriptions()
        {
            // Returns the array held by this attribute instance, not a copy, so changes a caller
            // makes to it stay in the instance; with no constructor arguments the array is empty.
            return descriptions;
        }
    }
}
