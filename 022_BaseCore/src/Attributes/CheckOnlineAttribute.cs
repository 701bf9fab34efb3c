/*
 * Marks a method with an Online flag that reads back whatever the constructor was given; the
 * parameterless constructor leaves it at its default of true.
 */
using System;

namespace BaseCore.Attributes
{
    /// <summary>
    /// 用来定义web api是否需要在线
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class CheckOnlineAttribute:Attribute
    {
        private bool online = true;

        /// <summary>
        /// 定义方法是否强制需要在线
        /// </summary>
        /// <param name="online">是否必须保持在线状态</param>
        public CheckOnlineAttribute(bool online)
        {
            this.online = online;
        }

        public CheckOnlineAttribute() { }

        public bool Online
        {
            get
            {
                return this.online;
            }
        }
    }
}
