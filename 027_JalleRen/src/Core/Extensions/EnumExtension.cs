/*
 * Reads attribute metadata off enum values by reflection. GetDescription takes the
 * DescriptionAttribute either from the enum type itself when isTop is true, or from the declared
 * field whose name matches the value. GetDescriptions takes the MultiDescriptionAttribute strings
 * from that same kind of field. Both methods return an empty result instead of null when nothing
 * is found.
 */
using JalleRen.Core.Attributes;
using System;
using System.ComponentModel;

namespace JalleRen.Core.Extensions
{
    /// <summary>
    /// <see cref="Enum"/>枚举的拓展方法
    /// </summary>
    public static class EnumExtension
    {
        /// <summary>
        /// 获取枚举的注释内容
        /// </summary>
        /// <param name="isTop">
        /// 是否来自<see cref="DescriptionAttribute"/>修饰的枚举
        /// <para> true:修饰类,如ClassEnum</para>
        /// <para> false:修饰字段,如NONE</para>
        /// </param>
        /// <param name="value">具体的枚举值</param>
        /// <returns>枚举值的Description</returns>
        public static string GetDescription(this Enum value, bool isTop = false)
        {
            Type type = value.GetType();
            DescriptionAttribute descAttr = null;
            //获取类型的属性
            if (isTop)
                descAttr = Attribute.GetCustomAttribute(type, typeof(DescriptionAttribute)) as DescriptionAttribute;
            else
            {
                //根据值获取名字
                var name = Enum.GetName(type, value);
                // Enum.GetName returns null when the value matches no declared member, e.g. a cast
                // such as (MyEnum)99 or a flags combination with no member of that exact value;
                // such values fall through to string.Empty.
                if (name != null)
                {
                    //根据名字获取成员字段
                    System.Reflection.FieldInfo field = type.GetField(name);
                    if (field != null)
                    {
                        //获取字段的属性
                        descAttr = Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute), false) as DescriptionAttribute;
                    }
                }
            }
            // Whitespace-only descriptions are treated like missing ones, so callers get
            // string.Empty rather than blank text.
            if (descAttr != null && !string.IsNullOrWhiteSpace(descAttr.Description))
                return descAttr.Description;
            return string.Empty;
        }

        /// <summary>
        /// 获取枚举的注释内容(<see cref="MultiDescriptionAttribute"/>伪多注释枚举专用)
        /// </summary>
        /// <param name="value">具体的枚举值</param>
        /// <returns>枚举值的Description</returns>
        public static string[] GetDescriptions(this Enum value)
        {
            Type type = value.GetType();
            MultiDescriptionAttribute mulDescAttr = null;

            //根据值获取名字
            var name = Enum.GetName(type, value);
            if (name != null)
            {
                //根据名字获取成员字段
                System.Reflection.FieldInfo field = type.GetField(name);
                if (field != null)
                {
                    //获取字段的属性
                    mulDescAttr = Attribute.GetCustomAttribute(field, typeof(MultiDescriptionAttribute), false) as MultiDescriptionAttribute;
                }
            }
            if (mulDescAttr != null)
                return mulDescAttr.GetDescriptions();
            // Missing member or missing attribute yields an empty array, so callers can enumerate
            // without a null check.
            return new string[0];
        }

    }
}
