using System;

namespace JalleRen.Core.Attributes
{
    /// <summary>
    /// 表示方法仅仅在联网和未联网前提下才可以执行
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class CheckOnlineAttribute : Attribute
    {
        /// <summary>
        /// The field starts as true, so the constructor with no arguments means online.
        /// </summary>
        private bool online = true;
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="online"></param>
        public CheckOnlineAttribute(bool online)
        {
            // The flag can be true or false; it records the network state that the marked method
            // expects.
            this.online = online;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public CheckOnlineAttribute()
        {

        }

        /// <summary>
        /// 是否联网
        /// </summary>
        public bool Online { get { return online; } }
    }
}
