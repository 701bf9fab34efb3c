/*
 * A method attribute with one flag, Online. It is true when the attribute is applied without an
 * argument and otherwise takes the value given.
 */
using System;

namespace Teaching.Core.Attributes
{
    [AttributeUsage(AttributeTargets.Method)]
    public class CheckOnlineAttribute:System.Attribute
    {
        private bool online = true;
        public CheckOnlineAttribute(bool online)
        {
            this.online = online;
        }

        public CheckOnlineAttribute()
        {

        }

        public bool Online => online;
    }
}
